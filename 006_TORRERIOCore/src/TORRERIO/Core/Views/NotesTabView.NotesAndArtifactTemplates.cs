/*
 * Builds two item views for the notes tab in code: a notes label bound to the item itself, and an
 * artifact cell with a thumbnail, a duration badge laid over it and a caption underneath. Both
 * read their text colors through FindResource, which checks this view's resources before the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    public partial class NotesTabView : ContentView
    {
        private object CreateNotesLabelTemplate()
        {
            var label = new Label
            {
                FontSize = 13
            };
            // The label's text is the binding context itself, and its visibility comes from
            // IsNotesVisible on that same context.
            label.SetBinding(VisualElement.IsVisibleProperty, "IsNotesVisible");
            label.SetBinding(Label.TextProperty, ".");
            // The color is read once, when the label is built, so later changes to the resource do
            // not reach labels that already exist.
            label.TextColor = (Color)FindResource("NotesTabLabelColor");
            return label;
        }

        private object CreateArtifactTemplate()
        {
            var grid = new Grid
            {
                Margin = new Thickness(0, 6, 0, 4),
                VerticalOptions = LayoutOptions.Start
            };
            // Row 0 sizes itself to the 100-high thumbnail; row 1 is fixed at 20 units for the
            // caption.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

            var thumbnail = new Image
            {
                Margin = new Thickness(4, 2),
                Aspect = Aspect.AspectFill,
                HeightRequest = 100,
                WidthRequest = 105
            };
            Grid.SetRow(thumbnail, 0);
            thumbnail.SetBinding(Image.SourceProperty, "Thumbnail");
            grid.Children.Add(thumbnail);

            var duration = new Label
            {
                Margin = new Thickness(0, 0, 7, 5),
                BackgroundColor = Color.Black,
                FontSize = 7,
                HeightRequest = 14,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 30
            };
            // Sharing row 0 with the thumbnail, with End alignment on both axes, places the badge
            // over its bottom-right corner. It is added after the thumbnail, so it draws on top.
            Grid.SetRow(duration, 0);
            duration.SetBinding(Label.TextProperty, "VideoTimeSpan");
            grid.Children.Add(duration);

            var caption = new Label
            {
                Margin = new Thickness(4, 0),
                FontSize = 14
            };
            Grid.SetRow(caption, 1);
            caption.SetBinding(Label.TextProperty, "Caption");
            caption.TextColor = (Color)FindResource("DigitalArtifactUserTextColor");
            grid.Children.Add(caption);

            return grid;
        }

        private object FindResource(string key)
        {
            // The view's own dictionary wins, so a key defined here overrides the
            // application-level value.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // If neither dictionary holds the key, the indexer throws instead of returning null.
            return Application.Current.Resources[key];
        }
    }
}
