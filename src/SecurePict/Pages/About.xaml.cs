/*
 * Shows the about page. While the app reports it is still loading, it raises the password pad over
 * the page and keeps it in portrait. A rating button opens the store review task.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace SecurePict.Pages
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            ((App)App.Current).activePage = this;

            // IsLoading stays true until PasswordChooser gets a matching pattern, clears the flag
            // and collapses itself.
            if (((App)App.Current).IsLoading)
            {
                _PasswordPad.Visibility = Visibility.Visible;
                // Portrait only while the pad is up; a correct pattern lets the active page turn
                // to landscape as well.
                this.SupportedOrientations = SupportedPageOrientation.Portrait;
                ((App)App.Current).activePage = this;
                // Puts the pad back to its plain login prompt unless a new pattern is being
                // created.
                _PasswordPad.resettostart();
            }
        }

        private void _RatingButton_Click(object sender, RoutedEventArgs e)
        {
            ((App)App.Current).IsReturning = true;

            // IsReturning is set on the App before the app is left for the review task.
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }
    }
}
