/*
 * Builds the view for a sent chat message: an outer two-column grid holds a rounded frame in its
 * wider right column, and the frame wraps a two-row grid with the message text over its time.
 * Labels bind to "Text" and "DateTime" on the item's binding context. Colors come from FindColor,
 * which reads parentValues, so that field must be set before LoadDataTemplate runs.
 */
using Xamarin.Forms;

namespace GarviTec.Views
{
    public partial class Styles : ResourceDictionary
    {
        private sealed partial class SentMessageTemplate
        {
            internal object LoadDataTemplate()
            {
                var messageGrid = new Grid
                {
                    Margin = new Thickness(24, 8),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Star widths split the row in proportion: with 300 units of width, column 0 gets
                // 90 and column 1 gets 210, so the bubble stays within the right 70 percent.
                messageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
                messageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });

                // EndAndExpand pushes a short bubble against the right edge of its column instead
                // of stretching it.
                var bubble = new Frame
                {
                    Padding = new Thickness(8),
                    BackgroundColor = FindColor("ButtonBackgroundColor"),
                    CornerRadius = 8,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetColumn(bubble, 1);

                var bubbleGrid = new Grid
                {
                    Padding = new Thickness(4)
                };
                // Auto rows size to their content, so the bubble grows with wrapped text plus the
                // time line.
                bubbleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                bubbleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var textLabel = new Label
                {
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = FindColor("ButtonTextColor")
                };
                Grid.SetRow(textLabel, 0);
                textLabel.SetBinding(Label.TextProperty, "Text");
                bubbleGrid.Children.Add(textLabel);

                var timeLabel = new Label
                {
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = FindColor("ButtonTextColor"),
                    VerticalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(timeLabel, 1);
                // The "h:mm tt" format shows 14:05 as "2:05 PM" in an English culture.
                timeLabel.SetBinding(Label.TextProperty, "DateTime", stringFormat: "{0:h:mm tt}");
                bubbleGrid.Children.Add(timeLabel);

                bubble.Content = bubbleGrid;
                messageGrid.Children.Add(bubble);
                return messageGrid;
            }

            /// <summary>
            /// The first entry in parentValues holding the key wins. If none does, the lookup falls
            /// to application resources, and a missing or non-Color value throws.
            /// </summary>
            private Color FindColor(string key)
            {
                object resource;
                foreach (var value in parentValues)
                {
                    if (value is ResourceDictionary resources && resources.TryGetValue(key, out resource))
                        return (Color)resource;
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out resource))
                        return (Color)resource;
                }
                return (Color)Application.Current.Resources[key];
            }
        }

        private sealed partial class SentMessageTemplate
        {
            /// <summary>
            /// FindColor searches these front to back, and a null array throws when it is
            /// enumerated.
            /// </summary>
            internal object[] parentValues;
            internal Styles root;
        }
    }
}
