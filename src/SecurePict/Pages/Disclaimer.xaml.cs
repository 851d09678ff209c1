/*
 * Shows the disclaimer page. While the app reports it is still loading, it raises the password pad
 * in portrait and resets the pad to its login prompt.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using SecurePict;

namespace SecurePict.Pages
{
    public partial class Disclaimer : PhoneApplicationPage
    {
        public Disclaimer()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            ((App)App.Current).activePage = this;

            // IsLoading stays set until the pad accepts a pattern, clears the flag and hides
            // itself.
            if (((App)App.Current).IsLoading)
            {
                _PasswordPad.Visibility = Visibility.Visible;
                this.SupportedOrientations = SupportedPageOrientation.Portrait;
                ((App)App.Current).activePage = this;
                _PasswordPad.resettostart();
            }
        }
    }
}
