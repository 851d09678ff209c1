/*
 * Manages one album of pictures. The album name comes from the "album" query value and serves both
 * as the title and as the folder under "albums" in isolated storage. On navigation the page fills
 * an observable collection bound to the list from that folder's files. Photos chosen or taken are
 * re-encoded as JPEG under a new GUID name and appended. Context menu items either delete a
 * picture's file and entry or copy it into the phone media library. Selecting an entry shares the
 * collection through Store.AllImages and opens the slider at that index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using Telerik.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using SecurePict.classes;


namespace SecurePict.Pages
{
    public partial class AddPictures : PhoneApplicationPage
    {
        
        /// <summary>
        /// Backing list of the album box; AddImage fills it, and each entry carries only the
        /// isolated storage path.
        /// </summary>
        private ObservableCollection<MyImage> Images;
        private PhotoChooserTask selectphoto;

        public AddPictures()
        {
            InitializeComponent();
            Images = new ObservableCollection<MyImage>();
            _AlbumBox.ItemsSource = Images; 
        }
  
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {

            // Any query string is read as carrying "album". It is URL-decoded, so "My%20Trip"
            // becomes "My Trip", and that decoded text is the folder name in every later path.
            if (NavigationContext.QueryString.Count > 0)
            {
                PageTitle.Text = HttpUtility.UrlDecode(NavigationContext.QueryString["album"]);
            }

            base.OnNavigatedTo(e);

            if (((App)App.Current).IsLoading)
            {

                _PasswordPad.Visibility = Visibility.Visible;
                this.SupportedOrientations = SupportedPageOrientation.Portrait;
                ((App)App.Current).activePage = this;


                // The app bar is hidden while the pad is up; PasswordChooser shows it again after
                // a correct pattern.
                var AB = ((App)App.Current).activePage.ApplicationBar;
                AB.IsVisible = false;

                _PasswordPad.resettostart();
            }

            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Loading only into an empty collection keeps a return from the slider or a
                // chooser task from adding every file a second time.
                if (Images.Count == 0 && isoStore.DirectoryExists("albums"))
                {
                    String path = String.Format("albums/{0}/*",PageTitle.Text);
                    var ImageList = isoStore.GetFileNames(path);

                    // With no files, _NoAlbumsFound stays visible.
                    if (ImageList.Count() > 0) { _NoAlbumsFound.Visibility = Visibility.Collapsed; }
                  
                    foreach (var i in ImageList) {  AddImage(path.Replace("/*","") + "/" + i); }
                }
                else
                {
                    // The else branch is also reached when the list already has entries; the
                    // folder is created only when it is missing.
                    if (!isoStore.DirectoryExists("albums"))
                    {

                        isoStore.CreateDirectory("albums");
                    }
                }
            }
        }

        private void _AddImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

        }

        /// <summary>
        /// A cancelled or failed chooser leaves storage and the list untouched. Otherwise the photo
        /// is decoded and saved as a JPEG at quality 100 with its own pixel size. The file gets a
        /// GUID name with no extension, inside the album folder, and is then added to the list.
        /// </summary>
        private void selectphoto_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string NewImageName = Guid.NewGuid().ToString();
                    string name = "/albums/" + PageTitle.Text + "/" + NewImageName;

                    BitmapImage im = new BitmapImage();
                    im.SetSource(e.ChosenPhoto);

                    WriteableBitmap wb = new WriteableBitmap(im);

                    using (IsolatedStorageFileStream fs = isoStore.CreateFile(name))
                    {
                        int width = wb.PixelWidth;
                        int height = wb.PixelHeight;
                        // Orientation 0 and quality 100; width and height equal the source, so
                        // nothing is scaled.
                        wb.SaveJpeg(fs, width, height, 0, 100);
                    }

                    AddImage(name);
                }
                // The notice is hidden once any picture has been added.
                _NoAlbumsFound.Visibility = Visibility.Collapsed;
            }
        }

        private void _PictureGrid_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

        }

        /// <summary>
        /// Only ImageLocation is set and ImageName stays null; adding to the observable collection
        /// updates the bound list at once.
        /// </summary>
        public void AddImage(string URI)
        {
            classes.MyImage Image = new classes.MyImage();
            Image.ImageLocation = URI;
          
            Images.Add(Image);

        }

        private void _RadDownloadItem_Click(object sender, RoutedEventArgs e)
        {
            // The tapped picture reaches the handler as the DataContext of the menu item's parent
            // context menu.
            ContextMenu contextMenu = ((MenuItem)sender).Parent as ContextMenu;
            MyImage ImageStore = contextMenu.DataContext as MyImage;
            RemoveFile(ImageStore);
            
        }

        /// <summary>
        /// The file is deleted before the entry is removed, so if DeleteFile throws, the picture
        /// stays listed.
        /// </summary>
        public void RemoveFile(SecurePict.classes.MyImage ImageStore)
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                isoStore.DeleteFile(ImageStore.ImageLocation);
            }
            Images.Remove(ImageStore);
        }

        private void _AlbumBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // -1 is the reset value set below. Resetting after navigating lets a second tap on the
            // same picture raise a new change, and this check ignores the change event that the
            // reset itself raises.
            if (_AlbumBox.SelectedIndex != -1)
            {
                // The live collection is shared through the static Store, while the query carries
                // only the selected index.
                Store.AllImages = Images;
                NavigationService.Navigate(new Uri(string.Format("/Pages/ImageSlider.xaml?id={0}", _AlbumBox.SelectedIndex), UriKind.Relative));
                _AlbumBox.SelectedIndex = -1;
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {

            // A new task and a new Completed handler are created on every press.
            selectphoto = new PhotoChooserTask();

            selectphoto.Completed += new EventHandler<PhotoResult>(selectphoto_Completed);
            selectphoto.Show();
            ((App)App.Current).IsReturning = true;

        }

        private void TakePhoto_Click(object sender, EventArgs e)
        {
            CameraCaptureTask cameraCaptureTask = new CameraCaptureTask();
            cameraCaptureTask.Completed += new EventHandler<PhotoResult>(Camera_Completed);
            cameraCaptureTask.Show();
            ((App)App.Current).IsReturning = true;
        }

        /// <summary>
        /// Same steps as selectphoto_Completed, applied to the captured photo.
        /// </summary>
        private void Camera_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string NewImageName = Guid.NewGuid().ToString();
                    string name = "/albums/" + PageTitle.Text + "/" + NewImageName;

                    BitmapImage im = new BitmapImage();
                    im.SetSource(e.ChosenPhoto);

                    WriteableBitmap wb = new WriteableBitmap(im);

                    using (IsolatedStorageFileStream fs = isoStore.CreateFile(name))
                    {
                        int width = wb.PixelWidth;
                        int height = wb.PixelHeight;
                        wb.SaveJpeg(fs, width, height, 0, 100);
                    }

                    AddImage(name);
                }
                _NoAlbumsFound.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Copies the picture into the media library under a new GUID name; the file in isolated
        /// storage stays in place.
        /// </summary>
        private void _RadSaveItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ContextMenu contextMenu = ((MenuItem)sender).Parent as ContextMenu;
                MyImage ImageStore = contextMenu.DataContext as MyImage;

                //Filename for the file in isolated storage
                string NewImageName = Guid.NewGuid().ToString();

                //open media library and save
                MediaLibrary m = new MediaLibrary();
                // The store and the stream are both disposed once SavePicture has read the stream.
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream isoStream = isoStore.OpenFile(ImageStore.ImageLocation, FileMode.Open))
                {
                    m.SavePicture(NewImageName, isoStream);
                    MessageBox.Show(string.Format("{0} saved to picture library", "Photo saved", MessageBoxButton.OK));
                }
            }
            catch (IsolatedStorageException ex)
            {
                // For isolated storage failures, OK passes the exception message to
                // PostDebugIssue, which asks once more before opening an email draft.
                var r = MessageBox.Show("There was a problem saving the file to your medialibrary.\nWould you like to send the details to the developer?", "Save Error", MessageBoxButton.OKCancel);

                if (r == MessageBoxResult.OK)
                {
                    MessageShow.PostDebugIssue("1.1.0.0 - Error saving image", ex.Message);
                }
            }
            catch (Exception)
            {
                // Any other failure only shows a notice.
                MessageBox.Show("There was a problem saving the file to your medialibrary.", "Save Error", MessageBoxButton.OKCancel);
            }
        }
    }
}
