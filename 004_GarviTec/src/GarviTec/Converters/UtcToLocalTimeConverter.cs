using GarviTec.Helper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// UTC to Local Time Converter
    /// </summary>
    [Preserve(AllMembers = true)]
    public class UtcToLocalTimeConverter : IValueConverter
    {
        /// <summary>
        /// Convert UTC to Local Time
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Local Time</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed DateTime? is never null-valued, so this matches any DateTime; null and every
            // other type give an empty string instead of a date.
            if (value != null && value is DateTime?)
                return TimeConversion.UTCtimetoLocal(value as DateTime?);
            else
                return string.Empty;
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Always true.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack always returns true, whatever the input, so any value written back
            // through this converter becomes true.
            return true;
        }
    }
}
