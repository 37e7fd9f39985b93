using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// Inverse Boolean Converter
    /// </summary>
    [Preserve(AllMembers = true)]
    public class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Convert a bool to its inverse
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, or a value that is not a bool, gives true, just as false does.
            return !(value is bool flag && flag);
        }

        /// <summary>
        /// Converts back: the inverse again
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack is the same inversion, so two-way bindings round-trip.
            return !(value is bool flag && flag);
        }
    }
}
