using System;
using Xamarin.Forms;

namespace GarviTec.Converters
{
    /// <summary>
    /// TextLength to font size converter.
    /// </summary>
    public class TextLengthToFontSizeConverter : IValueConverter
    {
        /// <summary>
        /// Convert the specified value, targetType, parameter and culture.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string valueText = value as string;

            // Worked values: up to 150 characters gives 18; 151-199 gives 16; 200 gives 14; 400 or
            // more reaches the floor of 6.
            if (valueText != null && valueText.Length > 150)
            {
                int decreaseFactor = (valueText.Length - 150) / 50 + 1; // every full 50 characters above 150 adds an additional font decrease
                return Math.Max(18 - (decreaseFactor * 2), 6); // 18, 16, ... but no lower than 6
            }

            // Non-string and null values also get the default size of 18.
            return 18;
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
