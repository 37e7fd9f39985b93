/*
 * Builds the load-more footer template for the audio list: a 50-unit grid holding a spinner that
 * runs and shows only while AudioList's IsBusy is true.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace TORRERIO.Core.Views
{
    public partial class RecordAudioTabView : ContentView
    {
        private DataTemplate CreateLoadMoreTemplate()
        {
            // The factory runs each time the template is inflated, so each footer gets its own
            // grid and indicator.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HeightRequest = 50,
                    WidthRequest = 50
                };

                var indicator = new LoadMoreIndicator
                {
                    HeightRequest = 50,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 25
                };
                indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy", source: AudioList));
                indicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", source: AudioList));
                // Throws if the ButtonBackgroundColor resource is missing or is not a Color.
                indicator.Color = (Color)Application.Current.Resources["ButtonBackgroundColor"];

                grid.Children.Add(indicator);
                return grid;
            });
        }
    }
}
