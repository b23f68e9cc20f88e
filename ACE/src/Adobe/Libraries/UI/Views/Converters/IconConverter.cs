/*
 * One-way binding converter that turns an icon URL string into an image. It falls back to a fixed
 * default icon URL when the value is null, empty or not a valid absolute URI.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace Adobe.Libraries.UI.Views.Converters
{
    [ValueConversion(typeof(string), typeof(BitmapImage))]
    class IconConverter : IValueConverter
    {
        /// <summary>
        /// Used both for null or empty values and for text that cannot be parsed.
        /// </summary>
        string _defaultIconUrl = @"http://icons.example/default/gameicon_small_v2.png";
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Uri iconUri;
            // value.ToString() is used, so non-string values are accepted through their text.
            if ((value != null) && !string.IsNullOrEmpty(value.ToString()))
            {
                try
                {
                    // Relative or malformed text throws UriFormatException here and is replaced by
                    // the default; for example, "icons/a.png" gets the default icon.
                    iconUri = new Uri(value.ToString(), UriKind.Absolute);
                }
                catch (Exception)
                {
                    iconUri = new Uri(_defaultIconUrl, UriKind.Absolute);
                }
            }
            else
            {
                iconUri = new Uri(_defaultIconUrl, UriKind.Absolute);
            }
                
            return Adobe.Libraries.UI.Models.UncachedImage.Load(iconUri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An image cannot be turned back into a URL, so two-way binding is not supported.
            throw new NotSupportedException();
        }
    }
}
