/*
 * Turns an officer welfare check interval into its display text. A TimeSpan is matched on its
 * total minutes against four OfficerWelfareIntervalTime values, and an OfficerWelfareIntervalTime
 * value is described directly. Every other input, including null, gives an empty string.
 * ConvertBack always throws, so only one-way bindings work.
 */
using GarviTec.Helper;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Converters
{
    /// <summary>
    /// Time To String Converter
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TimeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converter.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is TimeSpan timeValue)
            {
                // TotalMinutes is a double, so only exact values of 30, 60, 90 or 120 match. For
                // example, 45 minutes or 30 minutes and 1 second give an empty string.
                switch (timeValue.TotalMinutes)
                {
                    case 30:
                        return OfficerWelfareIntervalTime.ThirtyMin.GetDescription();

                    case 60:
                        return OfficerWelfareIntervalTime.OneHr.GetDescription();

                    case 90:
                        return OfficerWelfareIntervalTime.OneHrThirtyMin.GetDescription();

                    case 120:
                        return OfficerWelfareIntervalTime.TwoHr.GetDescription();

                    default:
                        return string.Empty;
                }
            }
            else if(value != null && value is OfficerWelfareIntervalTime offWelCheckTime)
            {
                return offWelCheckTime.GetDescription(); 
            }
            else
            {
                return string.Empty;
            }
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
            // Any binding that pushes a value back to the source fails here with
            // NotSupportedException.
            throw new NotSupportedException("Converting from description back to enum or TimeSpan is not supported.");
        }
    }
}
