using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// Date Time to String Converter. Parameter 1: the time of today's messages, else the date; parameter 2: date and time
    /// </summary>
    [Preserve(AllMembers = true)]
    public class DateTimeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert a date to its text
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, or a value that is not a DateTime, shows as empty text.
            if (!(value is DateTime dateTime))
                return string.Empty;

            // Parameter 1 compares against the device's local date. Any other parameter, or none,
            // gets the full date and time. Month names and AM/PM follow the current culture, not
            // the culture argument.
            if (parameter?.ToString() == "1")
                return dateTime.Date == DateTime.Today ? dateTime.ToString("hh:mm tt") : dateTime.ToString("MM/dd/yyyy");

            return dateTime.ToString("MMM dd, yyyy hh:mm tt");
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
