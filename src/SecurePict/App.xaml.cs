using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using SecurePict.classes;
using Telerik.Windows.Controls;
using com.mtiks.winmobile;
using System.Reflection;
using System.Collections.ObjectModel;

namespace SecurePict
{
    public partial class App : Application
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }
        public PhoneApplicationPage activePage { get; set; }
        public bool IsLoading { get; set; }
        public bool IsReturning { get; set; }
        public Store AllSettings = new Store();
        public string EnteredPassword = string.Empty;

        public RadRateApplicationReminder rateReminder;                
        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App() {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;
            var diagnostics = new RadDiagnostics
            {
                EmailTo = "support@photoapp.example",
                IncludeScreenshot = false
            };
            diagnostics.Init();
            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached) {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e) {
            // Lock the app on a fresh launch; pages check this flag in OnNavigatedTo to show the
            // password pad.
            IsLoading = true;

            // The stored password is reloaded from settings each time, with an empty string when
            // none has been saved yet.
            AllSettings.EncryptedPassword = Settings.Read("encryptedpassword", string.Empty);
            // Clearing the typed password means every launch needs the password entered again.
            EnteredPassword = string.Empty;

            mtiks.Instance.Start("YOUR_MTIKS_APP_ID", Assembly.GetExecutingAssembly());

            // The rating reminder appears every 20 recorded usages, and the user may turn further
            // reminders off.
            ApplicationUsageHelper.Init("1.2");
            rateReminder = new RadRateApplicationReminder();
            rateReminder.RecurrencePerUsageCount = 20;
            rateReminder.AllowUsersToSkipFurtherReminders = true;
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e) {
            // When IsReturning is set before the app leaves, the next activation skips the lock
            // once and clears the flag. Otherwise the app is locked again.
            if (!IsReturning) {
                IsLoading = true;
            }
            else {
                IsReturning = false;
            }

            // The image list is rebuilt empty on activation. ImageSlider indexes into it by the
            // "id" query value, so it must be filled again before that page is shown.
            Store.AllImages = new ObservableCollection<MyImage>();
            AllSettings.EncryptedPassword = Settings.Read("encryptedpassword", string.Empty);
            EnteredPassword = string.Empty;

            mtiks.Instance.Start("YOUR_MTIKS_APP_ID", Assembly.GetExecutingAssembly());
        }
        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e) {
            // Stop here pairs with the Start calls in Launching and Activated, so each foreground
            // period is one session.
            mtiks.Instance.Stop();
        }
        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e) {
            // Closing needs its own Stop because Deactivated does not run when the app closes.
            mtiks.Instance.Stop();
        }
        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e) {
            if (Debugger.IsAttached) {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {
            if (Debugger.IsAttached) {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
            else {
                // Ignore exceptions that mention IsolatedStorage.
                if (e.ExceptionObject.Message.ToLower().Contains("isolatedstorage")) {
                    e.Handled = true;
                }
                else if (e.ExceptionObject.StackTrace != null) {
                    // Without a debugger, the message and stack trace are posted as a debug issue.
                    MessageShow.PostDebugIssue(e.ExceptionObject.Message, e.ExceptionObject.StackTrace);
                }
                else {
                    // StackTrace can be null, so a fixed text is sent in its place.
                    MessageShow.PostDebugIssue(e.ExceptionObject.Message, "Stack trace is null");
                }
                // Every exception is marked handled when no debugger is attached, so the app keeps
                // running instead of terminating.
                e.Handled = true;
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication() {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new RadPhoneApplicationFrame();
            // RootVisual is set only after the first navigation, which keeps the splash screen up
            // until the first page can render.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e) {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
