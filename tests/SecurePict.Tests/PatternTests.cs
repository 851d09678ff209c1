/*
 * Checks creating, entering and changing the unlock pattern, and the helpers behind it. strings
 * encrypts and decrypts the stored pattern, and Settings reads and writes the app's settings.
 * Swipes name cells of the pad by letter and take effect only when _Ok is tapped.
 */
using System.Windows;
using SecurePict.classes;
using Xunit;

namespace SecurePict.Tests
{
    public class PatternTests : PhoneTest
    {
        [Fact]
        public void CreatingThePatternTakesTheSameSwipeTwiceAndStoresItEncrypted()
        {
            var phone = Start();
            phone.Swipe("a", "b", "c");
            // After a mismatch the pad still expects the first swipe, so the next matching swipe
            // finishes creation.
            Assert.Contains("_Login: Confirm", Do(() => phone.Tap("_Ok")));
            phone.Swipe("a", "b", "d");
            Assert.Contains("Patterns did not match, Try again", Do(() => phone.Tap("_Ok")));
            phone.Swipe("a", "b", "c");
            var screen = Do(() => phone.Tap("_Ok"));

            Assert.DoesNotContain("_PasswordPad", screen);
            Assert.Contains("app bar: add; menu: change pattern | disclaimer | about", screen);
            // Reading through a new Deployment shows that the value was actually stored.
            Deployment.Current = new Deployment();
            var stored = Settings.Read("encryptedpassword", "");
            Assert.NotEqual("abc", stored);
            // The stored value is cipher text of the cell letters, and decrypting it with the same
            // empty key gives them back.
            Assert.Equal("abc", strings.DecryptString(stored, ""));
        }

        [Fact]
        public void ALaterStartUnlocksOnlyWithThePattern()
        {
            StartUnlocked();
            var phone = Start();
            Assert.Contains("_Login: Login", Output.ToString());
            // While the app is locked, rotating leaves the screen as it is; once it is unlocked,
            // the main page follows the rotation.
            Assert.Contains("stays as it is", Do(() => phone.Rotate("Landscape")));
            phone.Swipe("c", "b", "a");
            var wrong = Do(() => phone.Tap("_Ok"));
            Assert.Contains("_EnterPWD: Wrong pattern", wrong);
            Assert.Contains("the phone vibrates for 0.25 s", wrong);

            phone.Swipe("a", "b");
            // _Clear throws away the partial swipe, so the full pattern entered after it unlocks.
            phone.Tap("_Clear");
            phone.Swipe("a", "b", "c");
            Assert.DoesNotContain("_PasswordPad", Do(() => phone.Tap("_Ok")));
            Assert.Contains("MainPage: Landscape", Do(() => phone.Rotate("Landscape")));
        }

        [Fact]
        public void ChangingThePatternAsksForTheCurrentOneFirst()
        {
            var phone = StartUnlocked();
            phone.Click("change pattern");
            Assert.Contains("Enter current pattern", Do(() => phone.Tap("_Reset")));
            phone.Swipe("a", "b");
            Assert.Contains("No match. Enter Pattern", Do(() => phone.Tap("_Ok")));
            phone.Swipe("a", "b", "c");
            Assert.Contains("Ok. Enter new pattern", Do(() => phone.Tap("_Ok")));
            // The new pattern is entered twice, as at creation, and a new start then refuses the
            // old one.
            Enter(phone, "g", "h", "i");
            Enter(phone, "g", "h", "i");

            phone = Start();
            Enter(phone, "a", "b", "c");
            Assert.Contains("Wrong pattern", Output.ToString());
            phone.Swipe("g", "h", "i");
            Assert.DoesNotContain("_PasswordPad", Do(() => phone.Tap("_Ok")));
        }

        [Fact]
        public void ComingBackToTheAppLocksItAgain()
        {
            var phone = StartUnlocked();
            // Pausing and resuming brings back the pad and hides the app bar until the pattern is
            // entered.
            phone.Pause();
            var screen = Do(phone.Resume);
            Assert.Contains("_EnterPWD: Enter Pattern", screen);
            Assert.DoesNotContain("app bar", screen);
            phone.Swipe("a", "b", "c");
            Assert.Contains("app bar", Do(() => phone.Tap("_Ok")));
        }

        [Fact]
        public void EncryptionRoundTripsAndUndecryptableTextGivesAnEmptyString()
        {
            var secret = strings.EncryptString("gda", "");
            Assert.NotEqual("gda", secret);
            Assert.Equal("gda", strings.DecryptString(secret, ""));
            // Text that is not base64 decrypts to an empty string instead of throwing.
            Assert.Equal("", strings.DecryptString("not base64!", ""));
        }

        [Fact]
        public void SettingsReadGivesTheStoredValueOrTheDefault()
        {
            Deployment.Current = new Deployment();
            Assert.Equal("none", Settings.Read("encryptedpassword", "none"));
            Settings.Write("encryptedpassword", "secret");
            Deployment.Current = new Deployment();
            Assert.Equal("secret", Settings.Read("encryptedpassword", "none"));
            // The stored value is a string, so asking for it with an int default gives the default
            // back.
            Assert.Equal(7, Settings.Read("encryptedpassword", 7));
        }
    }
}
