using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// String to Bool Converter: true when the string has text (or, for another value such as an image source, when there is one)
    /// </summary>
    [Preserve(AllMembers = true)]
    public class StringToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert a string to whether it has text
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string that is only whitespace gives false. A value that is not a string gives
            // true whenever it is not null.
            return value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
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
