/*
 * Builds the item template for notes images: each item becomes a two-row grid holding a cached
 * remote image bound to the item's Path above a caption label bound to Caption.
 */
using Xamarin.Forms;
using ZaltaTo.TORRERIO;

namespace TORRERIO.Core.Views
{
    public partial class NotesTabView : ContentView
    {
        private DataTemplate CreateLoadDataTemplate()
        {
            // The factory runs for each created item, so every item gets its own grid, image
            // source and label.
            DataTemplate loadData = new DataTemplate(() =>
            {
                Grid gridRoot = new Grid();
                gridRoot.Margin = new Thickness(0, 6, 0, 4);
                gridRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Row 0 sizes to the 100-high image; row 1 is fixed at 20 for the caption.
                gridRoot.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

                UriImageSource imageSource = new UriImageSource { CachingEnabled = true };
                imageSource.SetBinding(UriImageSource.UriProperty, "Path");
                Image image = new Image() { Margin = new Thickness(4, 2), Aspect = Aspect.AspectFit, HeightRequest = 100, WidthRequest = 105, Source = imageSource };
                gridRoot.Children.Add(image);

                Label captionLabel = new Label { Margin = new Thickness(4, 0), FontSize = 14, TextColor = (Color)App.Current.Resources["DigitalArtifactUserTextColor"] };
                Grid.SetRow(captionLabel, 1);
                captionLabel.SetBinding(Label.TextProperty, "Caption");
                gridRoot.Children.Add(captionLabel);
                return gridRoot;
            });

            return loadData;
        }
    }
}
