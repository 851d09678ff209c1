/*
 * Drives the app through a Phone and checks albums and pictures in two places: on the printed
 * screen and in the isolated store, where each album is a directory under albums and each picture
 * is a file inside it. Every test starts unlocked on an emptied store and adds albums with the add
 * button and the SearchField. It reads what each single step printed through Do.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Xunit;

namespace SecurePict.Tests
{
    public class AlbumTests : PhoneTest
    {
        /// <summary>
        /// Opened after the base constructor has emptied the store, so every lookup sees only what
        /// this test made.
        /// </summary>
        private readonly IsolatedStorageFile store;

        public AlbumTests()
        {
            store = IsolatedStorageFile.GetUserStoreForApplication();
        }

        [Fact]
        public void AlbumsAreMadeListedAgainOnALaterStartAndDeletedWithTheirPictures()
        {
            var phone = StartUnlocked();
            AddAlbum(phone, "Holiday");
            phone.Click("add");
            // The open add popup is expected to follow rotation: 768 wide in landscape and 480 in
            // portrait.
            Assert.Contains("Popup AddWindow: width 768", Do(() => phone.Rotate("Landscape")));
            Assert.Contains("Popup AddWindow: width 480", Do(() => phone.Rotate("Portrait")));
            // Typing into the open popup makes the album, and spaces and a plus sign are accepted
            // in the name.
            phone.Type("SearchField", "My Trip+2");
            Assert.True(store.DirectoryExists("albums/Holiday") && store.DirectoryExists("albums/My Trip+2"));
            // The file inside Holiday checks that deleting removes a directory that is not empty.
            store.CreateFile("albums/Holiday/picture").Dispose();

            var screen = Do(() => phone.Hold("_AlbumGrid#1", "delete"));
            Assert.DoesNotContain("TextBlock: Holiday", screen);
            Assert.False(store.DirectoryExists("albums/Holiday"));

            // A new Phone on the same store must list the remaining album again once pattern abc
            // is entered.
            phone = Start();
            Enter(phone, "a", "b", "c");
            Assert.Contains("TextBlock: My Trip+2", Output.ToString());
            Assert.DoesNotContain("_NoAlbumsFound", Output.ToString());
        }

        [Fact]
        public void AlbumNamesWithForbiddenCharactersOrNoTextMakeNothing()
        {
            var phone = StartUnlocked();
            phone.Click("add");
            // Each of these characters alone must bring the warning, and an empty name makes no
            // album and shows no message box.
            foreach (var name in new[] { "a/b", "a\\b", "a:b", "a*b", "a<b", "a>b", "a\"b", "a?b", "a|b" })
                Assert.Contains("Album name cannot include", Do(() => phone.Type("SearchField", name)));
            Assert.DoesNotContain("message box", Do(() => phone.Type("SearchField", "")));
            Assert.Empty(store.GetDirectoryNames("albums/*"));
        }

        [Fact]
        public void TappingAnAlbumOpensItTitledWithItsName()
        {
            var phone = StartUnlocked();
            AddAlbum(phone, "My Trip+2");
            var screen = Do(() => phone.Tap("_AlbumGrid"));
            Assert.Contains("PageTitle: My Trip+2", screen);
            Assert.Contains("TextBlock _NoAlbumsFound", screen);
        }

        [Fact]
        public void PicturesFromTheChooserAndTheCameraAreStoredAsJpegAndShown()
        {
            var phone = StartUnlocked();
            AddAlbum(phone, "Holiday");
            phone.Tap("_AlbumGrid");
            phone.Click("add");
            Assert.Contains("Image: 40x30 picture", Do(() => phone.Choose(Picture(40, 30))));
            phone.Click("camera");
            var screen = Do(() => phone.Choose(Picture(64, 48, jpeg: true)));
            Assert.Contains("Image: 64x48 picture", screen);
            Assert.DoesNotContain("_PasswordPad", screen);
            phone.Click("add");
            // Cancelling the chooser with null adds nothing, so only the two stored pictures are
            // shown.
            Assert.Equal(2, Do(() => phone.Choose(null)).Split("Image:").Length - 1);

            var files = store.GetFileNames("albums/Holiday/*");
            Assert.Equal(2, files.Length);
            Assert.All(files, name =>
            {
                using var file = store.OpenFile("albums/Holiday/" + name, FileMode.Open);
                // The first two bytes must be the JPEG start marker, even for the PNG that came
                // from the chooser.
                Assert.Equal(0xFFD8, file.ReadByte() << 8 | file.ReadByte());
            });
        }

        [Fact]
        public void APictureIsSavedToThePhoneAndDeleted()
        {
            // Saved pictures land under the working directory, so the folder is cleared first for
            // the single-file count.
            if (Directory.Exists("SavedPictures")) Directory.Delete("SavedPictures", true);
            var phone = StartUnlocked();
            AddAlbum(phone, "Holiday");
            phone.Tap("_AlbumGrid");
            phone.Click("add");
            phone.Choose(Picture(40, 30));

            Assert.Contains("saved to picture library", Do(() => phone.Hold("_PictureGrid", "save to phone")));
            Assert.Single(Directory.GetFiles("SavedPictures", "*.jpg"));
            Assert.DoesNotContain("Image:", Do(() => phone.Hold("_PictureGrid", "delete")));
            Assert.Empty(store.GetFileNames("albums/Holiday/*"));
        }
    }
}
