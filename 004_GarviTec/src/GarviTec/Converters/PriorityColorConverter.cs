using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// Priority Color Converter: the Background or the Text colour of a lead priority
    /// </summary>
    [Preserve(AllMembers = true)]
    public class PriorityColorConverter : IValueConverter
    {
        /// <summary>
        /// Convert a priority to its colour
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any parameter other than exactly "Text" selects the background colour.
            bool isText = parameter?.ToString() == "Text";
            // Matching is case-sensitive on ToString, so an enum member matches by its name.
            switch (value?.ToString())
            {
                case "High":
                    return isText ? Color.FromHex("#AD2325") : Color.FromHex("#FBE3E4");
                case "Medium":
                    return isText ? Color.FromHex("#8A6D00") : Color.FromHex("#FFF4CC");
                case "Low":
                    return isText ? Color.FromHex("#1E7B34") : Color.FromHex("#DDF3E2");
                // A null or unknown priority gets black text on a transparent background.
                default:
                    return isText ? Color.Black : Color.Transparent;
            }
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
