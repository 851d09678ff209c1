/*
 * Holds the stored password text and, statically, the picture list shared between pages.
 */
using System.Collections.ObjectModel;

namespace SecurePict.classes
{
    public  class Store
    {
        public string EncryptedPassword {get;set;}
        public static ObservableCollection<MyImage> AllImages { get; set; }
 
    }
}
