using System;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace GarviTec.Converters
{
    /// <summary>
    /// StringTruncatorConverter.
    /// </summary>
    [FFImageLoading.Preserve(AllMembers = true)]
    public class StringTruncatorConverter : IValueConverter
    {
        /// <summary>
        /// Convert the specified value, targetType, parameter and culture.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Truncation needs a string value and a parameter that parses as an int; in every
            // other case the value is returned unchanged.
            if (value is string && int.TryParse(parameter?.ToString(), out int maxlength))
            {
                string str = value as string;
                // The ellipsis is added after the cut, so "Hello world" with 5 becomes "Hello...",
                // which is 8 characters.
                return str.Length > maxlength ? str.Substring(0, maxlength) + "..." : str;
            }

            return value;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <returns>The back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
