/*
 * Lists the photo albums stored as subdirectories of "albums" in isolated storage, and lets the
 * user create, open and delete them. The Albums collection is the in-memory copy of that list. It
 * is filled from storage the first time the page is shown. It grows when a name typed into the
 * AddWindow popup passes the character check and its directory is created. It shrinks when a
 * context-menu delete has removed the directory's files and then the directory itself. Tapping an
 * album navigates to AddPictures with the album name in the query string. While App.IsLoading is
 * set, the page is covered by the password pad, in portrait, with the app bar hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SecurePict.classes;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;
using System.Net.NetworkInformation;
using Telerik.Windows.Controls;

namespace SecurePict {
    public partial class MainPage : PhoneApplicationPage {
        /// <summary>
        /// Each entry holds only a folder name, and that name serves both as the directory under
        /// albums/ and as the album value passed to AddPictures.
        /// </summary>
        private ObservableCollection<MyFolder> Albums;
        
        // Constructor
        public MainPage() {
            InitializeComponent();

            Albums = new ObservableCollection<MyFolder>();
            _AlbumBox.ItemsSource = Albums; //make listbox that is used to list the albums and link it to our observablecollection

            OrientationChanged +=new EventHandler<OrientationChangedEventArgs>(MainPage_OrientationChanged);
        }

        private void MainPage_OrientationChanged(object sender, OrientationChangedEventArgs e) {
            // Landscape orientations widen the add-album popup to 768; every other orientation
            // uses the portrait width of 480.
            if (e.Orientation == PageOrientation.Landscape || e.Orientation == PageOrientation.LandscapeRight) {
                AddWindow.Width = 768;
            }
            else {
                AddWindow.Width = 480;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e) {
            base.OnNavigatedTo(e);

            (Application.Current as App).activePage = this;
            // App sets IsLoading on launch, and on activation unless IsReturning was set. After
            // either event, this page shows the pad again before the album list can be used.
            if ((Application.Current as App).IsLoading){
                _PasswordPad.Visibility = Visibility.Visible; //show password pad
                SupportedOrientations = SupportedPageOrientation.Portrait; //only display pages in portrait orientation until passwordpad is hidden
                (Application.Current as App).activePage = this;
                // activePage was set to this page just above, so this is this page's own
                // ApplicationBar.
                IApplicationBar appBar = (Application.Current as App).activePage.ApplicationBar; //when loading hide the appbar of the page
                appBar.IsVisible = false; //hide appbar
                _PasswordPad.resettostart(); //reset password pad to default setting
            }

            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                // Loading only while Albums is empty stops repeat visits to this page from adding
                // each album a second time. On a device with no albums directory yet, the
                // directory is created instead.
                if (Albums.Count == 0 && store.DirectoryExists("albums")) {
                    // The pattern returns bare subdirectory names such as "Holiday", not full
                    // paths. The delete and navigation code later puts albums/ in front of them.
                    string[] AlbumNames = store.GetDirectoryNames("albums/*");                        
                    if (AlbumNames.Count() > 0) {
                        _NoAlbumsFound.Visibility = Visibility.Collapsed;
                    }
                    foreach (string AlbumName in AlbumNames) {
                        MyFolder AlbumFolder = new MyFolder();
                        AlbumFolder.FolderName = AlbumName;
                        Albums.Add(AlbumFolder);
                    }
                }
                else if (!store.DirectoryExists("albums")) {
                    store.CreateDirectory("albums");
                }
            }
        }
        private void appbar_page_add_Tap(object sender, System.Windows.Input.GestureEventArgs e) {//event when user wants to add an album
            AddWindow.IsOpen = true;
        }

        private void SearchField_KeyUp(object sender, KeyEventArgs e) {//if the button enter is pressed in the newalbum textbox continue
            // Creation runs only on Enter with non-empty text. The forbidden set holds characters
            // that cannot appear in a path segment, so "a/b" is rejected instead of creating a
            // nested folder.
            if (e.Key == Key.Enter && SearchField.Text != string.Empty) {
                char[] forbidden = { '/', '\\', ':', '*', '<', '>', '"', '?', '|' };
                bool allowed = (SearchField.Text.IndexOfAny(forbidden) == -1);
                if (allowed){
                    AddWindow.IsOpen = false;

                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                        _NoAlbumsFound.Visibility = Visibility.Collapsed;
                        // The directory and the list entry use the same text, so later deletes and
                        // navigations built from FolderName point at this directory.
                        store.CreateDirectory(string.Format("albums/{0}", SearchField.Text));//create the directory

                        MyFolder AlbumFolder = new MyFolder();
                        AlbumFolder.FolderName = SearchField.Text;
                        Albums.Add(AlbumFolder);
                    }
                }else{
                    MessageBox.Show(string.Format("Album name cannot include: / \\ * ? | < > or \"", forbidden.ToString()));
                }
            }
        }
        /// <summary>
        /// Leaving the box closes the popup and discards any half-typed name, so the box is empty
        /// when reopened.
        /// </summary>
        private void SearchField_LostFocus(object sender, RoutedEventArgs e) {//change of focus hides the added textbox
            AddWindow.IsOpen = false;
            SearchField.Text = string.Empty;//empty the field
        }
        private void SearchField_Loaded(object sender, RoutedEventArgs e) {//when loaded
            SearchField.Focus();//focus on the textbox
        }

        #region EVENTS
        /// <summary>
        /// Each item grid carries its MyFolder as DataContext. The name is URL-encoded so that
        /// characters such as &amp; cannot break the query string; for example, "A&amp;B" becomes
        /// "A%26B".
        /// </summary>
        private void _AlbumGrid_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            Grid tmpGrid = sender as Grid;
            MyFolder tmpFolder = tmpGrid.DataContext as MyFolder;
            NavigationService.Navigate(new Uri(string.Format("/Pages/AddPictures.xaml?album={0}", System.Net.HttpUtility.UrlEncode(tmpFolder.FolderName)), UriKind.Relative));
        }
        #endregion
        #region FileFolderCotrol
        /// <summary>
        /// The menu item's parent is the ContextMenu, whose DataContext is the album of the item
        /// the menu was opened on.
        /// </summary>
        private void _RadDownloadItem_Click(object sender, RoutedEventArgs e) {
            Microsoft.Phone.Controls.MenuItem tmpMenu = sender as Microsoft.Phone.Controls.MenuItem;
            Microsoft.Phone.Controls.ContextMenu tmpContext = tmpMenu.Parent as Microsoft.Phone.Controls.ContextMenu;
            MyFolder tmpFolder = tmpContext.DataContext as MyFolder;
            RemoveFile(tmpFolder);
        }

        /// <summary>
        /// Files are deleted one by one first because IsolatedStorageFile.DeleteDirectory requires
        /// an empty directory. The entry leaves Albums only after the storage calls return, so an
        /// exception there leaves the list unchanged.
        /// </summary>
        public void RemoveFile(MyFolder Dir) {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                string[] PhotoNames = store.GetFileNames("albums/" + Dir.FolderName + "/*");
                foreach (string PhotoName in PhotoNames) {
                    store.DeleteFile("albums/" + Dir.FolderName + "/" + PhotoName);
                }
                store.DeleteDirectory("albums/" + Dir.FolderName);
            }
            Albums.Remove(Dir);
        }
        #endregion


        private void ApplicationBarIconButton_Click(object sender, EventArgs e) {
            AddWindow.IsOpen = true;
        }


        //DISPLAYS THE PASSWORD PADS
        private void ApplicationBarMenuItem_Click(object sender, EventArgs e) {
            // Shows the pad on demand with the same steps OnNavigatedTo uses while loading.
            // activePage was set to this page in OnNavigatedTo, so the app bar being hidden is
            // this page's.
            _PasswordPad.Visibility = Visibility.Visible;
            IApplicationBar appBar = (Application.Current as App).activePage.ApplicationBar;
            SupportedOrientations = SupportedPageOrientation.Portrait;
            appBar.IsVisible = false;
            _PasswordPad.resettostart();
        }

        private void disclaimer_Click(object sender, EventArgs e) {
            NavigationService.Navigate(new Uri("/Pages/Disclaimer.xaml", UriKind.RelativeOrAbsolute));
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e) {
            base.OnBackKeyPress(e);
        }

        private void about_Click(object sender, EventArgs e) {
            NavigationService.Navigate(new Uri("/Pages/About.xaml", UriKind.RelativeOrAbsolute));
        }

    }
}
