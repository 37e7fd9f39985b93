using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// Null to Visibility Converter: true when there is no value (the placeholder shows), false when there is one
    /// </summary>
    [Preserve(AllMembers = true)]
    public class NullToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert a value to whether it is missing
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text that is only whitespace also counts as missing. Any other object is judged by
            // its ToString.
            return value == null || string.IsNullOrWhiteSpace(value.ToString());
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
