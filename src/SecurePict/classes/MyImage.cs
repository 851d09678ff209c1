/*
 * Plain data holders for a picture's name and storage path, and for a folder name.
 */
namespace SecurePict.classes
{
    public class MyImage
    {
        public string ImageName { get; set; }
        public string ImageLocation { get; set; }
    }

    public class MyFolder
    { 
        public string FolderName { get; set; }
    }
}
