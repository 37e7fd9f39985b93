/*
 * Gives a notes list a spinner at its foot that runs while the list is fetching more items. The
 * constructor loads the markup, then swaps in a load-more template built in code whose colour
 * comes from resources.
 */
using GarviTec.Models.Discovery;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRichTextEditor.XForms.Delta.Internal;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    public partial class NotesTabView : ContentView
    {
        public NotesTabView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates listView from the markup.
            listView.LoadMoreTemplate = CreateLoadMoreTemplate();
        }

        private DataTemplate CreateLoadMoreTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HeightRequest = 30,
                    WidthRequest = 30
                };

                var indicator = new LoadMoreIndicator
                {
                    HeightRequest = 50,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 25,
                    Color = GetResourceColor("ButtonBackgroundColor")
                };
                // Both bindings follow the list's IsBusy, so the spinner runs and shows only while
                // loading.
                indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy", source: listView));
                indicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", source: listView));

                grid.Children.Add(indicator);
                return grid;
            });
        }

        private Color GetResourceColor(string key)
        {
            // The view's own resources win; then the application's, if one exists; otherwise
            // Color.Default.
            if (Resources.TryGetValue(key, out var value)
                || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
            {
                // A resource found under this key must be a Color, or the cast throws.
                return (Color)value;
            }

            return Color.Default;
        }
    }
}
