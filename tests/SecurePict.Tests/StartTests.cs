/*
 * Checks the very first start: the album list is drawn under the create-pattern pad with no app
 * bar, and the about item does nothing while the app is locked.
 */
using Xunit;

namespace SecurePict.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void FirstStartShowsTheAlbumListUnderThePatternPadWithoutAppBar()
        {
            var phone = Start();
            var screen = Output.ToString();

            Assert.Contains("TextBlock _NoAlbumsFound", screen);
            Assert.Contains("_EnterPWD: Create Pattern", screen);
            Assert.Contains("_Login: Next", screen);
            Assert.DoesNotContain("app bar", screen);
            Assert.DoesNotContain("navigated to About", Do(() => phone.Click("about")));
        }
    }
}
