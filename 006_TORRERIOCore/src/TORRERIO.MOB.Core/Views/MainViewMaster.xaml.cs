/*
 * A Xamarin.Forms page that creates its own view model, makes it the binding context and forwards
 * two of its values as properties. When a "ShowInActiveDialog" message arrives, it sets three
 * view-model flags and then waits for `ShowReport` to be dismissed. It also builds a deactivation
 * layout in code. The layout has three rows: a title with a close button; two opposing check boxes
 * with a reason editor that only the second one enables; and Cancel and Submit buttons bound to
 * the view model's commands. Colours, fonts and styles are looked up in the page's resources first
 * and then in the application's.
 */
using System;
using GarviTec.AppConstant;
using GarviTec.CustomControl;
using TORRERIO.Core.ViewModel;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class MainViewMaster : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and shared by the message handler and both forwarding
        /// properties.
        /// </summary>
        private MainViewModelMaster _model;
        public MainViewMaster()
        {
            InitializeComponent();

            // The view model must exist before subscribing, because the handler writes to it.
            // Path-only bindings built later resolve against the `BindingContext` their elements
            // inherit.
            _model = new MainViewModelMaster();
            BindingContext = _model;

            // The message must come from a `MainViewModelMaster` sender. Any instance of that type
            // sending "ShowInActiveDialog" runs this handler.
            MessagingCenter.Subscribe<MainViewModelMaster>(this, "ShowInActiveDialog", async (sender) =>
             {
                 // The flags are set before the await, so the view model is updated even if
                 // dismissal is slow. Because `IsShiftTimingOver` is two-way bound to the "Shift
                 // Timing is Over" box, setting it to true checks that box.
                 _model.IsCheckList = true;
                 _model.IsChecked = true;
                 _model.IsShiftTimingOver = true;

                 // `ShowReport` is a named element from the XAML that `InitializeComponent` loads.
                 await ShowReport.DismissAsync();
             });
        }
        public TORRERIOEnum.Permission SelectedItem => _model.SelectedItem;

        /// <summary>
        /// Reads and writes go straight to the view model, and the page keeps no copy.
        /// </summary>
        public TORRERIOEnum Status { get => _model.Status; set => _model.Status = value; }

        /// <summary>
        /// Page resources win over application resources with the same key. If neither has the key,
        /// the application dictionary's indexer throws rather than returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Binds to the source box's `IsChecked` and applies the setters while it equals `value`.
        /// When it stops matching, the trigger reverts them.
        /// </summary>
        private static DataTrigger WhenChecked(Type targetType, SfCheckBox source, bool value, params Setter[] setters)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding("IsChecked", source: source),
                Value = value
            };
            // `Setters` is a get-only collection, so the setters are added one by one.
            foreach (var setter in setters)
                trigger.Setters.Add(setter);
            return trigger;
        }

        /// <summary>
        /// The returned grid is not attached to this page. The header and action rows size to their
        /// content, and the body row takes the remaining height.
        /// </summary>
        private object LoadDeactivateTemplate()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header with title and close button
            var header = new StackLayout
            {
                Padding = new Thickness(16, 8, 16, 0),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(header, 0);

            var title = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = "Are you sure want to deactivate",
                TextColor = (Color)FindResource("ContentTextColor"),
                VerticalTextAlignment = TextAlignment.Center
            };
            header.Children.Add(title);

            var closeButton = new Button
            {
                Margin = new Thickness(8, -8, 0, 0),
                Padding = new Thickness(-1),
                BackgroundColor = Color.Transparent,
                BorderWidth = 0
            };
            // Binds the same `CancelCommand` as the Cancel button, so closing and cancelling run
            // the same command.
            closeButton.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            closeButton.FontFamily = (string)FindResource("Icons");
            closeButton.FontSize = 12;
            closeButton.HeightRequest = 20;
            closeButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            // The close glyph is a text character from the resource-supplied icon font set on the
            // line above.
            closeButton.Text = (string)FindResource("CloseIcon");
            closeButton.TextColor = (Color)FindResource("ContentTextColor");
            closeButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            closeButton.WidthRequest = 20;
            header.Children.Add(closeButton);
            grid.Children.Add(header);

            // Reasons
            var body = new StackLayout
            {
                Margin = new Thickness(16),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(body, 1);

            // Both boxes are created before either is configured, because each one's triggers
            // refer to the other.
            var shiftTime = new SfCheckBox { StyleId = "ShiftTime" };
            var otherReason = new SfCheckBox { StyleId = "OtherReason" };

            shiftTime.CheckedColor = (Color)FindResource("ButtonBackgroundColor");
            shiftTime.CornerRadius = 0;
            // Only this box is bound to the view model. The other box's state reaches the view
            // model only through the triggers below.
            shiftTime.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsShiftTimingOver", BindingMode.TwoWay));
            shiftTime.Text = "Shift Timing is Over";
            // These two triggers keep this box opposite to `otherReason`. For example, checking
            // "Other Reasons" unchecks this box, and through the two-way binding that sets
            // `IsShiftTimingOver` to false.
            shiftTime.Triggers.Add(WhenChecked(typeof(SfCheckBox), otherReason, true,
                new Setter { Property = ToggleButton.IsCheckedProperty, Value = false }));
            shiftTime.Triggers.Add(WhenChecked(typeof(SfCheckBox), otherReason, false,
                new Setter { Property = ToggleButton.IsCheckedProperty, Value = true }));
            body.Children.Add(shiftTime);

            otherReason.CheckedColor = (Color)FindResource("ButtonBackgroundColor");
            otherReason.CornerRadius = 0;
            otherReason.Text = "Other Reasons";
            // The mirror pair: checking "Shift Timing is Over" clears this box, and unchecking it
            // sets this box.
            otherReason.Triggers.Add(WhenChecked(typeof(SfCheckBox), shiftTime, true,
                new Setter { Property = ToggleButton.IsCheckedProperty, Value = false }));
            otherReason.Triggers.Add(WhenChecked(typeof(SfCheckBox), shiftTime, false,
                new Setter { Property = ToggleButton.IsCheckedProperty, Value = true }));
            body.Children.Add(otherReason);

            var reasonFrame = new Frame
            {
                StyleId = "reasontxt",
                Margin = new Thickness(4),
                Padding = new Thickness(2),
                BackgroundColor = (Color)FindResource("AppBackgroundColor"),
                BorderColor = (Color)FindResource("FrameBorderColor"),
                CornerRadius = 5,
                HasShadow = false
            };
            // Only iOS gets a fixed frame height of 40.
            if (Device.RuntimePlatform == Device.iOS)
                reasonFrame.HeightRequest = 40;
            // The frame starts dimmed and disabled. The trigger lifts both while "Other Reasons"
            // is checked and restores them when it is unchecked.
            reasonFrame.IsEnabled = false;
            reasonFrame.Opacity = 0.5;
            reasonFrame.Triggers.Add(WhenChecked(typeof(Frame), otherReason, true,
                new Setter { Property = VisualElement.OpacityProperty, Value = 1d },
                new Setter { Property = VisualElement.IsEnabledProperty, Value = true }));

            // The editor gets the same disabled start and trigger as its frame, so typing is
            // possible only while "Other Reasons" is checked.
            var reasonEditor = new BorderlessEditor
            {
                Margin = new Thickness(4, 0),
                BackgroundColor = (Color)FindResource("AppBackgroundColor"),
                FontSize = 14,
                HeightRequest = 75,
                IsEnabled = false,
                Opacity = 0.5,
                Placeholder = "Enter the reason",
                PlaceholderColor = (Color)FindResource("PlaceHolderColor")
            };
            // No binding mode is given, so `Editor.Text`'s default two-way mode carries the typed
            // reason into `ShiftEndReason`.
            reasonEditor.SetBinding(Editor.TextProperty, new Binding("ShiftEndReason"));
            reasonEditor.TextColor = (Color)FindResource("ContentTextColor");
            reasonEditor.Triggers.Add(WhenChecked(typeof(BorderlessEditor), otherReason, true,
                new Setter { Property = VisualElement.OpacityProperty, Value = 1d },
                new Setter { Property = VisualElement.IsEnabledProperty, Value = true }));

            reasonFrame.Content = reasonEditor;
            body.Children.Add(reasonFrame);
            grid.Children.Add(body);

            // Actions
            var actions = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(actions, 2);

            var cancelButton = new SfButton();
            Grid.SetColumn(cancelButton, 0);
            cancelButton.Margin = new Thickness(16, 0, 0, 16);
            // The colours are the reverse of Submit's: `ButtonTextColor` is the background here
            // and the text colour on Submit.
            cancelButton.BackgroundColor = (Color)FindResource("ButtonTextColor");
            cancelButton.BorderColor = (Color)FindResource("FrameBorderColor");
            cancelButton.BorderWidth = 1;
            cancelButton.SetBinding(SfButton.CommandProperty, new Binding("CancelCommand"));
            cancelButton.Style = (Style)FindResource("ActionButtonStyle");
            cancelButton.Text = "Cancel";
            cancelButton.TextColor = (Color)FindResource("ContentTextColor");
            cancelButton.WidthRequest = 100;
            actions.Children.Add(cancelButton);

            var submitButton = new SfButton();
            Grid.SetColumn(submitButton, 1);
            submitButton.Margin = new Thickness(0, 0, 16, 16);
            submitButton.BackgroundColor = (Color)FindResource("ButtonBackgroundColor");
            // The Submit button only triggers `SubmitCommand`.
            submitButton.SetBinding(SfButton.CommandProperty, new Binding("SubmitCommand"));
            submitButton.Style = (Style)FindResource("ActionButtonStyle");
            submitButton.Text = "Submit";
            submitButton.TextColor = (Color)FindResource("ButtonTextColor");
            submitButton.WidthRequest = 100;
            actions.Children.Add(submitButton);
            grid.Children.Add(actions);

            // The return type is `object`, so callers must cast it back to a view before using it.
            return grid;
        }
    }
}
