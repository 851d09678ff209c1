/*
 * Shows the images of Store.AllImages in a slide view, starting at the one whose index arrives in
 * the id query value. A tap starts or stops an automatic slideshow. A DispatcherTimer drives the
 * slideshow by advancing slideView every three seconds, and it stops on a second tap or when the
 * page unloads. While App.IsLoading is set, the password pad covers the page in portrait first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SecurePict.classes;
using System.Windows.Navigation;

namespace SecurePict.Pages {
    public partial class ImageSlider : PhoneApplicationPage {
        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so OnPlayTimerTick can move slideView
        /// directly.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer playTimer;
        
        public ImageSlider() {
            InitializeComponent();

            OrientationChanged += new EventHandler<OrientationChangedEventArgs>(ImageSlider_OrientationChanged);

            playTimer = new System.Windows.Threading.DispatcherTimer();
            playTimer.Interval = TimeSpan.FromSeconds(3);
            playTimer.Tick += new EventHandler(OnPlayTimerTick);

            Unloaded += new RoutedEventHandler(OnUnloaded);
        }
        private void ImageSlider_OrientationChanged(object sender, OrientationChangedEventArgs e) {
        }

        private void _ImagePort_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            if (playTimer.IsEnabled) {
                StopSlideShow();
            }
            else {
                playTimer.Start();
            }
        }

        /// <summary>
        /// Stops the timer when the page leaves the visual tree, so ticks no longer advance
        /// slideView after the page is gone.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e) {
            if (playTimer.IsEnabled) {
                StopSlideShow();
            }
        }

        private void StopSlideShow() {

            playTimer.Stop();
        }

        private void OnPlayTimerTick(object sender, EventArgs e) {
            //Move to next image in the album
            slideView.MoveToNextItem(true);
        }

        List<string> URIs = new List<string>();
        protected override void OnNavigatedTo(NavigationEventArgs e) {
            base.OnNavigatedTo(e);

            if ((Application.Current as App).IsLoading) {
                _PasswordPad.Visibility = Visibility.Visible; //show password pad
                SupportedOrientations = SupportedPageOrientation.Portrait; //only display pages in portrait orientation until passwordpad is hidden
                (Application.Current as App).activePage = this;
                _PasswordPad.resettostart(); //reset password pad to default setting
            }

            if (URIs.Count == 0) {
                slideView.ItemsSource = Store.AllImages;
                // id is a zero-based index into Store.AllImages, so ?id=2 selects the third image.
                // A missing or non-numeric id makes int.Parse throw, and an index past the end
                // throws on the list lookup.
                slideView.SelectedItem = Store.AllImages[int.Parse(NavigationContext.QueryString["id"])];
            }
        }
    }
}
