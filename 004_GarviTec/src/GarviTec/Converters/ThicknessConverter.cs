/*
 * Value converter that returns the Thickness for one row of a grouped SfListView of Permission
 * items; the list view must be passed as the ConverterParameter. A null value gets the default
 * inset, and a non-Permission value, such as a group header, gets the group border. For a
 * Permission, it finds the group whose key equals the item's Module, then gives the group's last
 * item bottom spacing and the first three items top spacing.
 */
using ZaltaTo.Captin.Models.Permissions;
using Syncfusion.DataSource;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GarviTec.Converters
{
    /// <summary>
    /// Thickness Converter
    /// </summary>
    public class ThicknessConverter : IValueConverter
    {
        /// <summary>
        /// All four values are fixed in the constructor and shared by every Convert call on this
        /// instance.
        /// </summary>
        Thickness groupBorderThickness;

        Thickness firstItemThickness;

        Thickness lastItemThickness;

        Thickness defaultThickness;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GarviTec.Converters.ThicknessConverter"/> class.
        /// </summary>
        public ThicknessConverter()
        {
            groupBorderThickness = new Thickness(1, 1, 1, 0);
            defaultThickness = new Thickness(32, 0, 0, 0);
            lastItemThickness = new Thickness(32, 0, 0, 16);
            firstItemThickness = new Thickness(32, 16, 0, 0);
        }

        /// <summary>
        /// Convert the specified value, targetType, parameter and culture.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var listView = parameter as SfListView;
            var data = value as Permission;
            object prevGroupKey = null;
            GroupResult currentGroup = null;

            // The data source must have at least one group descriptor, because index 0 is read
            // before value is checked.
            var group = listView.DataSource.GroupDescriptors[0];

            if (value == null)
            {
                return defaultThickness;
            }
            else if (data == null)
            {
                return groupBorderThickness;
            }
            else
            {
                // Module is compared with group keys below to find the item's group.
                prevGroupKey = data.Module;
            }

            for (int i = 0; i < listView.DataSource.Groups.Count; i++)
            {
                var group1 = listView.DataSource.Groups[i];
                // The second test handles a null key, where Equals cannot be called; a null Module
                // matches a null-keyed group.
                if ((group1.Key != null && group1.Key.Equals(prevGroupKey)) || (group1.Key == prevGroupKey))
                {
                    currentGroup = group1;
                    break;
                }
            }

            // The last item of the matched group decides whether bottom spacing applies.
            var lastItem = DataSourceHelper.GetGroupLastItem(currentGroup);

            // A group with more than three items gives its last row (32,0,0,16). In a smaller
            // group, the last row gets (24,16,0,16), with top spacing as well.
            if (lastItem == value && (currentGroup as GroupResult).Items.ToList<Permission>().Count() > 3)
            {
                return lastItemThickness;
            }
            else if (lastItem == value)
            {
                return new Thickness(24, 16, 0, 16);
            }
            else
            {
                // Example: in a group of 5, items 0–2 get (32,16,0,0), item 3 gets the default
                // (32,0,0,0), and item 4 gets the last-item value.
                foreach (var item in (currentGroup as GroupResult).Items.ToList<Permission>().Take(3))
                {
                    if (item == value)
                    {
                        return firstItemThickness;
                    }
                }

                return defaultThickness;
            }
        }

        /// <summary>
        /// converts the back.
        /// </summary>
        /// <returns>The back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the value unchanged.
            return value;
        }
    }
}
