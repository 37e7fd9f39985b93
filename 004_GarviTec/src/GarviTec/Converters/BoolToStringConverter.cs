using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// Bool to String Converter: "Online" or "Offline"
    /// </summary>
    [Preserve(AllMembers = true)]
    public class BoolToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert a bool to the text shown for it
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boolean true shows as Online. Null or a value that is not a bool shows as
            // Offline.
            return value is bool flag && flag ? "Online" : "Offline";
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
