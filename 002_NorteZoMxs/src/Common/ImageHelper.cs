using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NorteZo.Mxs.Common
{
    public static class ImageHelper
    {
        /// <summary>
        /// Loads the whole image and closes the file, so the same file can be deleted and written
        /// again; the image cache is skipped, so a rewritten file is read anew.
        /// </summary>
        public static ImageSource GetImageSource(String path)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.UriSource = new Uri(path);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }
}
