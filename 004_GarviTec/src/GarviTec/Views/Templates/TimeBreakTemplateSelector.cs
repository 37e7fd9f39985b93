/*
 * Builds the date-separator header for a grouped chat list. Each group's key is parsed as a
 * day/month/year string and shown in a rounded, bordered label between two grey lines. The label
 * reads TODAY, Yesterday or the full date. A new grid is built on every selection call, and the
 * returned template hands back that same instance.
 */
using System;
using System.Globalization;
using Syncfusion.DataSource.Extensions;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Views.Templates
{
    [Preserve(AllMembers = true)]
    public class TimeBreakTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A non-GroupResult item makes the as-cast null, so .Key throws; a key whose string
            // form isn't d/M/yyyy (single-digit day and month allowed) makes ParseExact throw a
            // FormatException.
            var chatbreak = (item as GroupResult).Key;
            var breakdate = DateTime.ParseExact(chatbreak.ToString(), "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            // No format provider is passed, so the month name follows the current culture.
            var breakString = String.Format("{0:dd MMMM yyyy}", breakdate);

            var grid = new Grid() { Padding = new Thickness(4) };
            grid.RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = 30 } };
            // The two star columns split the leftover width equally, keeping the auto-sized middle
            // column centred between equal-length lines.
            grid.ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star }
                };
            var border = new SfBorder()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BorderColor = Color.FromHex("#5F49FF"),
                BackgroundColor = Color.FromHex("#e8e6ff"),
                CornerRadius = 10,
                BorderWidth = 1.5,
                HeightRequest = 25,
            };
            var chatBreakWordLabel = new Label();
            chatBreakWordLabel.FontSize = 11;
            chatBreakWordLabel.VerticalOptions = LayoutOptions.Center;
            chatBreakWordLabel.HorizontalOptions = LayoutOptions.Center;
            chatBreakWordLabel.HorizontalTextAlignment = TextAlignment.Center;
            chatBreakWordLabel.TextColor = Color.FromHex("#5F49FF");
            chatBreakWordLabel.FontAttributes = FontAttributes.Bold;
            border.Content = chatBreakWordLabel;

            // Divider lines fill columns 0 and 2; each branch below puts the border in column 1.
            grid.Children.Add(new BoxView { HeightRequest = 2, BackgroundColor = Color.FromHex("#E9E8EC"), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand }, 0, 0);
            grid.Children.Add(new BoxView { HeightRequest = 2, BackgroundColor = Color.FromHex("#E9E8EC"), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand }, 2, 0);

            // Compared against the device's local date when the template is selected, so the label
            // is fixed at that moment.
            if (breakdate.Date == DateTime.Now.Date)
            {
                // Width requests grow with the text: 60 here, 80 for Yesterday, 120 for a full
                // date.
                chatBreakWordLabel.WidthRequest = 60;
                chatBreakWordLabel.Text = "TODAY";
                grid.Children.Add(border, 1, 0);
                // The lambda returns the already-built grid rather than creating a new one per
                // instantiation.
                return new DataTemplate(() => { return grid; });
            }
            else if (breakdate.Date == DateTime.Now.AddDays(-1).Date)
            {
                chatBreakWordLabel.WidthRequest = 80;
                chatBreakWordLabel.Text = "Yesterday";
                grid.Children.Add(border, 1, 0);
                return new DataTemplate(() => { return grid; });
            }
            else
            {
                chatBreakWordLabel.WidthRequest = 120;
                chatBreakWordLabel.Text = breakString;
                grid.Children.Add(border, 1, 0);
                return new DataTemplate(() => { return grid; });
            }
        }
    }
}
