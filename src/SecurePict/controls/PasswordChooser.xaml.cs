/*
 * Implements a pattern lock pad. Passing over cells appends each cell's element name to
 * PasswordEntered, and the login tap then checks a reset, creates a pattern, or compares the entry
 * with the stored one. Creating a pattern takes two entries, tracked by PWDHolder and stepCount.
 * The result goes through strings.EncryptString into App.AllSettings and the "encryptedpassword"
 * setting. A match collapses the pad, clears App.IsLoading, allows landscape and shows the active
 * page's app bar. Pages call resettostart whenever they raise the pad again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SecurePict.classes;

namespace SecurePict
{
    public partial class PasswordChooser : UserControl
    {
        public Storyboard sBoard;
        /// <summary>
        /// Concatenated element names of the cells passed over; cells named x, y and z in that
        /// order give "xyz".
        /// </summary>
        public string PasswordEntered;
        private bool resetting = false;
        /// <summary>
        /// True while a new pattern is being created, either because nothing is stored or because a
        /// reset was verified.
        /// </summary>
        private bool firstload = false;
        public string PWDHolder;
        /// <summary>
        /// 0 waits for the first entry of a new pattern, and 1 waits for its confirmation.
        /// </summary>
        private int stepCount;

        public PasswordChooser()
        {
            InitializeComponent();
            PasswordEntered = string.Empty;

            // If strings.DecryptString returns an empty string, no pattern is set, so the pad
            // starts in creation mode.
            if (strings.DecryptString(((App)App.Current).AllSettings.EncryptedPassword, string.Empty) == string.Empty)
            {

                _EnterPWD.Text = "Create Pattern";
                _Login.Text = "Next";
                firstload = true;
            }
        }

        /// <summary>
        /// Branches run in this order: reset verification, creation steps, storing an entry when
        /// nothing is stored, then plain login.
        /// </summary>
        private void Border_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            OkPressed.Begin();

            // A correct current pattern during a reset empties only the in-memory value and
            // switches to creation. The "encryptedpassword" setting keeps the old value until a
            // new pattern is confirmed.
            if (resetting && PasswordEntered == strings.DecryptString(((App)App.Current).AllSettings.EncryptedPassword, string.Empty))
            {
                _EnterPWD.Text = "Ok. Enter new pattern";
                ((App)App.Current).AllSettings.EncryptedPassword = string.Empty;
                firstload = true;
                resetting = false;
                PasswordEntered = string.Empty;
                _Login.Text = "Next";
                return;
            }

            if (resetting && PasswordEntered != strings.DecryptString(((App)App.Current).AllSettings.EncryptedPassword, string.Empty))
            {
                _EnterPWD.Text = "No match. Enter Pattern";
                PasswordEntered = string.Empty;
                _Login.Text = "Retry";
                return;
            }

            if (firstload == true)
            {
                // Step 0 keeps the first entry in PWDHolder and asks for it again.
                if (stepCount == 0)
                {
                    _EnterPWD.Text = "Confirm Pattern";
                    PWDHolder = PasswordEntered;
                    PasswordEntered = string.Empty;
                    stepCount = 1;
                    _Login.Text = "Confirm";
                    return;
                }
                if (stepCount == 1)
                {
                    // On a mismatch the step stays at 1, so the retry is compared with the same
                    // first entry. PasswordClear with nothing stored returns to step 0.
                    if (PWDHolder != PasswordEntered)
                    {
                        _EnterPWD.Text = "Patterns did not match, Try again";
                        PasswordEntered = string.Empty;
                        stepCount = 1;
                        _Login.Text = "Retry";
                        return;
                    }

                    // After confirmation there is no return, so the checks below run with the
                    // confirmed entry still in PasswordEntered.
                    firstload = false;
                    stepCount = 0;
                    ((App)App.Current).AllSettings.EncryptedPassword = strings.EncryptString(PasswordEntered, string.Empty);
                    Settings.Write<string>("encryptedpassword", ((App)App.Current).AllSettings.EncryptedPassword);
                }

            }

            // When nothing is stored, any non-empty entry is saved directly, without a confirming
            // second entry.
            if (PasswordEntered != string.Empty && ((App)App.Current).AllSettings.EncryptedPassword == string.Empty)
            {
                ((App)App.Current).AllSettings.EncryptedPassword = strings.EncryptString(PasswordEntered, string.Empty);
                Settings.Write<string>("encryptedpassword", ((App)App.Current).AllSettings.EncryptedPassword);
                PasswordEntered = string.Empty;
                return;
            }


            if (PasswordEntered == strings.DecryptString(((App)App.Current).AllSettings.EncryptedPassword, string.Empty))
            {
                this.Visibility = Visibility.Collapsed;

                ((App)App.Current).IsLoading = false;
                ((App)App.Current).activePage.SupportedOrientations = SupportedPageOrientation.Portrait | SupportedPageOrientation.Landscape;
                PasswordEntered = string.Empty;

                // A page without an app bar yields null here, and the empty catch absorbs the
                // resulting exception.
                try
                {
                    var AB = ((App)App.Current).activePage.ApplicationBar;
                    AB.IsVisible = true;
                }
                catch
                { }

            }
            else if (PasswordEntered != strings.DecryptString(((App)App.Current).AllSettings.EncryptedPassword, string.Empty))
            {
                // A wrong entry is discarded and the phone vibrates for a quarter second.
                PasswordEntered = string.Empty;
                _EnterPWD.Text = "Wrong pattern";
                VibrateController(0.25);
            }
        }

        /// <summary>
        /// Stopping the shared "Presses" storyboard first lets it be retargeted by element name at
        /// the cell just entered and replayed for each new cell.
        /// </summary>
        private void a_MouseEnter(object sender, MouseEventArgs e)
        {
            Storyboard board = (Storyboard)Resources["Presses"];
            board.Stop();

            ColorAnimationUsingKeyFrames frame = board.Children[0] as ColorAnimationUsingKeyFrames;
            Storyboard.SetTargetName(frame, ((Border)sender).Name); //nowa nazwa

            Presses.Begin();
            PasswordEntered += ((Border)sender).Name;
        }

        private void VibrateController(double seconds)
        {
            Microsoft.Devices.VibrateController vc = Microsoft.Devices.VibrateController.Default;
            vc.Start(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Starts a reset: the next login tap must match the current pattern before a new one can
        /// be created.
        /// </summary>
        private void ResetTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            resetting = true;
            _EnterPWD.Text = "Enter current pattern";
            PasswordEntered = string.Empty;

            Storyboard board = (Storyboard)Resources["Presses"];
            board.Stop();

            ColorAnimationUsingKeyFrames frame = board.Children[0] as ColorAnimationUsingKeyFrames;
            Storyboard.SetTargetName(frame, ((Border)sender).Name); //nowa nazwa
            Presses.Begin();
        }

        /// <summary>
        /// Clears the entry and the reset flag. With a stored password it leaves creation mode;
        /// otherwise it restarts creation at step 0.
        /// </summary>
        private void PasswordClear(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PasswordEntered = string.Empty;

            _EnterPWD.Text = "Enter Pattern";
            PasswordEntered = string.Empty;
            if (((App)App.Current).AllSettings.EncryptedPassword != string.Empty)
            {
                firstload = false;
            }
            else
            { _EnterPWD.Text = "Create Pattern";
              stepCount = 0;
            }
            resetting = false;

            Storyboard board = (Storyboard)Resources["Presses"];
            board.Stop();

            ColorAnimationUsingKeyFrames frame = board.Children[0] as ColorAnimationUsingKeyFrames;
            Storyboard.SetTargetName(frame, ((Border)sender).Name); //nowa nazwa

            Presses.Begin();
        }

        /// <summary>
        /// Does nothing while a pattern is being created, so an unfinished creation survives a page
        /// raising the pad again.
        /// </summary>
        public void resettostart()
        {
            if (!firstload)
            {
                _EnterPWD.Text = "Enter Pattern";
                stepCount = 0;
                firstload = false;
                resetting = false;
                _Login.Text = "Login";
            }
        }

        private void a_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
        }

        /// <summary>
        /// Identical to a_MouseEnter: it retargets the press animation and appends the cell name.
        /// </summary>
        private void a_MouseEnter_1(object sender, MouseEventArgs e)
        {
            Storyboard board = (Storyboard)Resources["Presses"];
            board.Stop();

            ColorAnimationUsingKeyFrames frame = board.Children[0] as ColorAnimationUsingKeyFrames;
            Storyboard.SetTargetName(frame, ((Border)sender).Name); //nowa nazwa

            Presses.Begin();
            PasswordEntered += ((Border)sender).Name;
        }
    }
}
