using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// String to Color Converter. Parameter 1: a colour of its own for each author name; parameter 2: highlighted when the unread count is not 0
    /// </summary>
    [Preserve(AllMembers = true)]
    public class StringToColorConverter : IValueConverter
    {
        private static readonly Color[] authorColors =
        {
            Color.FromHex("#3092FE"), Color.FromHex("#AD2325"), Color.FromHex("#1E7B34"),
            Color.FromHex("#5F49FF"), Color.FromHex("#C75B12"), Color.FromHex("#00838F")
        };

        /// <summary>
        /// Convert a string to its colour
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, or a value that is not a string, hashes as the empty name, which gives 0 and
            // the first colour.
            string text = value as string ?? string.Empty;

            // With parameter 2, text that does not parse as an integer counts as no unread
            // messages.
            if (parameter?.ToString() == "2")
                return int.TryParse(text, out int unreadCount) && unreadCount > 0 ? Color.FromHex("#3092FE") : Color.Black;

            // The mask after each step keeps the hash non-negative, so the modulo is a valid
            // index. For example, "Ab" gives 65*31+98 = 2113, and 2113 % 6 = 1, the second colour.
            int hash = 0;
            foreach (char c in text)
                hash = (hash * 31 + c) & 0x7FFFFFFF;
            return authorColors[hash % authorColors.Length];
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
