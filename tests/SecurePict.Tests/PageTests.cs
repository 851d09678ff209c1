/*
 * Checks the picture page's slideshow, the About page and the error report, each on a Phone
 * unlocked with pattern abc. AlbumWith makes the album Holiday, opens it and adds each given file
 * through the chooser, so the pictures appear in the order they are given.
 */
using System.IO;
using System.Windows.Controls;
using PhoneHost;
using Telerik.Windows.Controls;
using Xunit;

namespace SecurePict.Tests
{
    public class PageTests : PhoneTest
    {
        private Phone AlbumWith(params string[] pictures)
        {
            var phone = StartUnlocked();
            AddAlbum(phone, "Holiday");
            phone.Tap("_AlbumGrid");
            foreach (var picture in pictures)
            {
                phone.Click("add");
                phone.Choose(picture);
            }
            return phone;
        }

        [Fact]
        public void TheSlideshowShowsTheNextPictureEveryThreeSecondsUntilTapped()
        {
            var phone = AlbumWith(Picture(40, 30), Picture(64, 48), Picture(20, 50));
            // #2 opens the second picture, 64x48. The first tap on the image port starts the
            // slideshow, which wraps from the last picture to the first. The second tap stops it,
            // so six more seconds change nothing.
            Assert.Contains("Image _ImagePort: 64x48 picture", Do(() => phone.Tap("_PictureGrid#2")));
            phone.Tap("_ImagePort");
            Assert.Contains("Image _ImagePort: 20x50 picture", Do(() => phone.Wait(3)));
            Assert.Contains("Image _ImagePort: 40x30 picture", Do(() => phone.Wait(3)));
            phone.Tap("_ImagePort");
            Assert.Contains("Image _ImagePort: 40x30 picture", Do(() => phone.Wait(6)));
        }

        [Fact]
        public void LeavingTheSlideshowStopsIt()
        {
            var phone = AlbumWith(Picture(40, 30), Picture(64, 48));
            phone.Tap("_PictureGrid");
            phone.Tap("_ImagePort");
            // The slide view is taken from the page before leaving, so its selection can still be
            // read after Back.
            var slides = (RadSlideView)((Grid)phone.Page.Content).Children[0];
            var shown = slides.SelectedItem;
            phone.Back();
            phone.Wait(3);
            Assert.Same(shown, slides.SelectedItem);
        }

        [Fact]
        public void AboutShowsTheStoreReviewAndTheDisclaimerItsText()
        {
            var phone = StartUnlocked();
            phone.Click("about");
            // Coming back from the review page shows About again without the pattern pad.
            Assert.Contains("the store's review page", Do(() => phone.Tap("_RatingButton")));
            var back = Do(phone.Back);
            Assert.Contains("About: Portrait", back);
            Assert.DoesNotContain("_PasswordPad", back);
            phone.Back();
            Assert.Contains("without warranty", Do(() => phone.Click("disclaimer")));
        }

        [Fact]
        public void AnExceptionOffersToMailTheErrorToSupport()
        {
            var notes = Path.Combine(Path.GetTempPath(), "notes.txt");
            File.WriteAllText(notes, "no picture");
            var phone = AlbumWith();
            phone.Click("add");
            // The queued answer is read by the error message box. With ok, the report is mailed
            // and the app comes back locked. With cancel, nothing is mailed and the app keeps
            // running.
            Answers.Enqueue("ok");
            var report = Do(() => phone.Choose(notes));
            Assert.Contains("message box: oops, something went wrong", report);
            Assert.Contains("e-mail to support@photovault.example", report);
            Assert.Contains("subject: 1.0.0.0 - Secure Pics bug report - unknown image type", report);
            Assert.Contains("_PasswordPad", Do(phone.Back));

            Enter(phone, "a", "b", "c");
            phone.Click("add");
            Answers.Enqueue("cancel");
            Assert.DoesNotContain("e-mail", Do(() => phone.Choose(notes)));
            Assert.False(phone.Closed);
        }
    }
}
