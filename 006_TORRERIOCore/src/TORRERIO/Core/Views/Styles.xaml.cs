/*
 * Loads a resource dictionary from its compiled XAML and builds, in code, a chat-style message
 * row: a rounded bubble with bound text in a stretching left column, and a bound time label in an
 * auto-sized right column. The row's colors are read from keys in this same dictionary, so the
 * XAML must be loaded before the row is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile), Preserve(AllMembers = true)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Fills the dictionary from XAML, which must happen before CreateMessageView reads its
            // color keys.
            InitializeComponent();
        }

        private View CreateMessageView()
        {
            var grid = new Grid
            {
                Margin = new Thickness(20, 8, 20, 8),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The star column takes the width left over after the auto column has sized itself to
            // the time text, so the bubble stretches.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var textLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)this["ContentTextColor"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Binds to the row's inherited BindingContext.
            textLabel.SetBinding(Label.TextProperty, "Text");

            var bubbleContent = new Grid
            {
                Padding = new Thickness(4)
            };
            bubbleContent.Children.Add(textLabel);

            var bubble = new Frame
            {
                Margin = new Thickness(0, 0, 8, 0),
                Padding = new Thickness(8),
                BackgroundColor = (Color)this["ButtonTextColor"],
                CornerRadius = 8,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Content = bubbleContent
            };
            Grid.SetColumn(bubble, 0);
            grid.Children.Add(bubble);

            var timeLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = (Color)this["VersionTextColor"],
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetColumn(timeLabel, 1);
            // With "h:mm tt", 14:05 shows as "2:05 PM" under cultures with AM/PM designators.
            timeLabel.SetBinding(Label.TextProperty, new Binding("DateTime", stringFormat: "{0:h:mm tt}"));
            grid.Children.Add(timeLabel);

            return grid;
        }
    }
}
