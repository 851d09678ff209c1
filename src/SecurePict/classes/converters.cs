using System;
using System.IO.IsolatedStorage;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.IO;
using System.Windows.Media.Imaging;

namespace SecurePict {
    /// <summary>
    /// Turns an isolated-storage file path into a BitmapImage for binding.
    /// </summary>
    public class StringToImageConverter : System.Windows.Data.IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            byte[] bytes;//temporary byte array
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                // The value is a path relative to the store root. A missing file throws
                // FileNotFoundException.
                using (IsolatedStorageFileStream fs = store.OpenFile(value.ToString(), FileMode.Open, FileAccess.Read)) {//open the file at the given path
                    // The whole file is copied into memory before the store is disposed, so the
                    // image does not depend on an open file.
                    bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, bytes.Length);//read into a temporary byte array
                    fs.Close();
                }
            }
            //turn the bytes into a bitmapimage that can be displays in the gallery
            MemoryStream outStream = new MemoryStream(bytes);
            BitmapImage image = new BitmapImage();
            // SetSource decodes from the memory copy; invalid image data throws here.
            image.SetSource(outStream);
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            BitmapImage tmpImage = new BitmapImage(new Uri("source", UriKind.RelativeOrAbsolute));
            return tmpImage;
        }
    }
}
