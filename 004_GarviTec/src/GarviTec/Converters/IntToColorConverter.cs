using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// Int to Color Converter: the colour of a tab header, selected when the index is the parameter
    /// </summary>
    [Preserve(AllMembers = true)]
    public class IntToColorConverter : IValueConverter
    {
        /// <summary>
        /// Convert the selected index to the header colour
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The values are compared as text, so an int index matches a string parameter such as
            // "2". A null value with a null parameter also counts as selected.
            return value?.ToString() == parameter?.ToString() ? Color.FromHex("#3092FE") : Color.White;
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
