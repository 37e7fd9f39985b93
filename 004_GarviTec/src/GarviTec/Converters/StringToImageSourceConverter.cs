using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// StringtoImageSourceConverter
    /// </summary>
    [Preserve (AllMembers = true)]
    public class StringToImageSourceConverter : IValueConverter
    {

        /// <summary>
        /// Converter.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null leaves the image without a source.
            if (value == null)
                return null;
            // Absolute URIs that are not file URIs load from the network. File URIs load from
            // their local path. Anything that is not an absolute URI, such as a bare file name,
            // loads as a file.
            return Uri.TryCreate(value.ToString(), UriKind.Absolute, out Uri uri) && uri.Scheme != "file"
                ? ImageSource.FromUri(uri)
                : ImageSource.FromFile(uri != null && uri.IsFile ? uri.LocalPath : value.ToString());
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        /// <returns>The convert back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack hands the value back unchanged.
            return value;
        }
    }
}
