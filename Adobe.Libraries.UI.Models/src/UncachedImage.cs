using System;
using System.Windows.Media.Imaging;

namespace Adobe.Libraries.UI.Models
{
    /// <summary>
    /// Bitmaps that bypass the image cache, so an image replaced at the same address is fetched
    /// again. The options are set between BeginInit and EndInit, where they take effect.
    /// </summary>
    public static class UncachedImage
    {
        public static BitmapImage Load(Uri uri)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = uri;
            image.CacheOption = BitmapCacheOption.None;
            image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            image.EndInit();
            return image;
        }
    }
}
