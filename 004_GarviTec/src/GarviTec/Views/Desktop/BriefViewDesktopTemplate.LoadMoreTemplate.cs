/*
 * Builds the footer under the brief list: a centred stack holding a tappable "Load More Briefs"
 * label and a loading spinner. The stack's visibility follows IsVisibleLoadMoreBriefOption. Both
 * children bind to IsLoadMoreBriefs in opposite senses, so only one of them shows at a time.
 * Converters and colours come from FindTemplateResource, which checks this view's resources before
 * the application's.
 */
using GarviTec.ViewModel;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using static GarviTec.ViewModel.BriefTabViewModel.Tab_Process;
using Messages = Captin.Messages;

namespace GarviTec.Views.Desktop
{
    /// <summary>
	/// Represent brief view desktop template
	/// </summary>
    public partial class BriefViewDesktopTemplate : Grid
    {
        /// <summary>
        /// Builds the footer under the brief list that loads more briefs
        /// </summary>
        private View CreateLoadMoreBriefTemplate()
        {
            var loadMoreLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadMoreLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleLoadMoreBriefOption"));

            var loadMoreLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Load More Briefs",
                VerticalTextAlignment = TextAlignment.Center
            };
            // The inverse converter hides the label while IsLoadMoreBriefs is true, so it cannot
            // be tapped again while loading.
            loadMoreLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsLoadMoreBriefs", converter: (IValueConverter)FindTemplateResource("InverseBooleanConverter")));

            var loadMoreTap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // The command is taken from the binding context; since the recognizer sits on the
            // label, a tap only reaches it while the label is visible.
            loadMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("LoadMoreBriefCommand"));
            loadMoreLabel.GestureRecognizers.Add(loadMoreTap);
            loadMoreLayout.Children.Add(loadMoreLabel);

            var loadMoreIndicator = new LoadMoreIndicator
            {
                HeightRequest = 50d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 25d
            };
            // Running and visible track the same flag, so the spinner appears exactly when the
            // label is hidden.
            loadMoreIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoadMoreBriefs"));
            loadMoreIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadMoreBriefs"));
            // A direct cast: a resource under this key that is not a Color throws here.
            loadMoreIndicator.Color = (Color)FindTemplateResource("LoadingIndicatorColor");
            loadMoreLayout.Children.Add(loadMoreIndicator);

            return loadMoreLayout;
        }

        /// <summary>
        /// Looks up a resource in this view first, then in the application
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // The fallback lookup is not guarded; a key missing from the application resources too
            // is not caught here.
            return Application.Current.Resources[key];
        }
    }
}
