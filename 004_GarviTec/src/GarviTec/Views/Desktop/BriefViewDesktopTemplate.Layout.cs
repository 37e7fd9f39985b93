/*
 * Builds the brief list in code as a four-row grid: a header shown when IsMultipleWindow is true,
 * then a CollectionView bound to FilterBriefUpdates. An empty-state label, a loading overlay and
 * an Add Brief button share that grid. Names are registered and Resources is assigned before any
 * FindStaticResource call, so those lookups can see this view's resources.
 */
using GarviTec.Converters;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Views.Desktop {
    public partial class BriefViewDesktopTemplate : Grid {
        private BriefViewDesktopTemplate briefView;
        private DataTemplate dataTemplate;
        private CollectionView listview;
        private Label emptyMessage;
        private ActivityIndicator activityIndicator;
        private SfButton addBriefButton;

        private void InitializeComponent() {
            briefView = this;
            dataTemplate = new DataTemplate(CreateBriefImageTemplateContent);
            listview = new CollectionView();
            emptyMessage = new Label();
            activityIndicator = new ActivityIndicator();
            addBriefButton = new SfButton();

            INameScope scope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, scope);
            scope.RegisterName("briefView", this);
            if (StyleId == null)
                StyleId = "briefView";
            scope.RegisterName("dataTemplate", dataTemplate);
            scope.RegisterName("listview", listview);
            if (listview.StyleId == null)
                listview.StyleId = "listview";
            scope.RegisterName("emptyMessage", emptyMessage);
            if (emptyMessage.StyleId == null)
                emptyMessage.StyleId = "emptyMessage";
            scope.RegisterName("activityIndicator", activityIndicator);
            if (activityIndicator.StyleId == null)
                activityIndicator.StyleId = "activityIndicator";
            scope.RegisterName("addBriefButton", addBriefButton);
            if (addBriefButton.StyleId == null)
                addBriefButton.StyleId = "addBriefButton";

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.MergedDictionaries.Add(new Styles());
            resources.Add("BriefImageDataTemplate", dataTemplate);
            resources.Add("DateTimeToStringConverter", new DateTimeToStringConverter());
            resources.Add("InverseBooleanConverter", new InverseBooleanConverter());
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            var grid = new Grid {
                Margin = new Thickness(0, 0, 0, 0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            Grid.SetRow(grid, 0);
            Grid.SetColumnSpan(grid, 2);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var stackLayout = new StackLayout {
                BackgroundColor = (Color)FindStaticResource("NewWindowToolbarNavigationbarBackgroundColor"),
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(stackLayout, 0);
            Grid.SetColumnSpan(stackLayout, 2);
            stackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMultipleWindow", BindingMode.OneWay));

            var label = new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Briefs",
                TextColor = (Color)FindStaticResource("NewWindowToolbarNavigationbarTextColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            stackLayout.Children.Add(label);

            var boxView = new BoxView {
                BackgroundColor = (Color)FindStaticResource("NewWindowToolbarNavigationbarBorderColor"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackLayout.Children.Add(boxView);
            grid.Children.Add(stackLayout);

            Grid.SetRow(listview, 2);
            Grid.SetColumnSpan(listview, 2);
            listview.Margin = new Thickness(0, 16, 0, 0);
            listview.SetBinding(StructuredItemsView.FooterProperty, new Binding("."));
            listview.HorizontalOptions = LayoutOptions.FillAndExpand;
            listview.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            listview.SetBinding(ItemsView.ItemsSourceProperty, new Binding("FilterBriefUpdates"));
            listview.ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset;
            listview.VerticalOptions = LayoutOptions.FillAndExpand;
            listview.VerticalScrollBarVisibility = ScrollBarVisibility.Always;
            listview.ItemTemplate = new DataTemplate(CreateBriefItemTemplateContent);
            listview.FooterTemplate = new DataTemplate(CreateBriefFooterTemplateContent);
            listview.Triggers.Add(new DataTrigger(typeof(CollectionView)) {
                Binding = new Binding("IsVisible", source: emptyMessage),
                Value = "False",
                Setters = {
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                }
            });
            grid.Children.Add(listview);

            Grid.SetRow(emptyMessage, 2);
            Grid.SetColumnSpan(emptyMessage, 2);
            emptyMessage.HorizontalOptions = LayoutOptions.Center;
            emptyMessage.IsVisible = false;
            emptyMessage.Text = "Briefs not available";
            emptyMessage.VerticalOptions = LayoutOptions.Center;
            emptyMessage.Triggers.Add(new DataTrigger(typeof(Label)) {
                Binding = new Binding("FilterBriefUpdates.Count"),
                Value = "0",
                Setters = {
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                }
            });
            grid.Children.Add(emptyMessage);

            Grid.SetRow(activityIndicator, 2);
            Grid.SetColumnSpan(activityIndicator, 2);
            activityIndicator.BackgroundColor = (Color)FindStaticResource("AppBackgroundColor");
            activityIndicator.HorizontalOptions = LayoutOptions.FillAndExpand;
            activityIndicator.IsRunning = true;
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingBrief", BindingMode.OneWay));
            activityIndicator.VerticalOptions = LayoutOptions.FillAndExpand;
            activityIndicator.Color = (Color)FindStaticResource("ButtonBackgroundColor");
            grid.Children.Add(activityIndicator);

            Grid.SetRow(addBriefButton, 3);
            Grid.SetColumn(addBriefButton, 0);
            addBriefButton.Margin = new Thickness(12, 16, 0, 16);
            addBriefButton.SetBinding(SfButton.CommandProperty, new Binding("AddBriefCommand"));
            addBriefButton.SetValue(SfButton.FontSizeProperty, 14.0);
            addBriefButton.HeightRequest = 35;
            addBriefButton.HorizontalOptions = LayoutOptions.Start;
            addBriefButton.SetValue(SfButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
            addBriefButton.SetValue(SfButton.ImageAlignmentProperty, Alignment.Left);
            addBriefButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Permissions.CanCreateDigitalBriefingUpdate"));
            addBriefButton.SetValue(SfButton.ShowIconProperty, true);
            addBriefButton.Style = (Style)FindStaticResource("AddBriefButtonStyle");
            addBriefButton.SetValue(SfButton.TextProperty, "Add Brief");
            addBriefButton.VerticalOptions = LayoutOptions.EndAndExpand;
            addBriefButton.SetValue(SfButton.VerticalTextAlignmentProperty, TextAlignment.Center);
            addBriefButton.WidthRequest = 120;
            addBriefButton.Triggers.Add(new DataTrigger(typeof(SfButton)) {
                Binding = new Binding("FilterBriefUpdates.Count"),
                Value = "0",
                Setters = {
                    new Setter {
                        Property = VisualElement.IsVisibleProperty,
                        Value = new Binding("Permissions.CanCreateDigitalBriefing")
                    }
                }
            });
            grid.Children.Add(addBriefButton);

            Children.Add(grid);
        }

        private object CreateBriefImageTemplateContent() => CreateBriefItem();

        private object CreateBriefItemTemplateContent() => CreateBriefItemTemplate().CreateContent();

        private object CreateBriefFooterTemplateContent() => CreateLoadMoreBriefTemplate();

        /// <summary>
        /// Checks this view's resources first and then the application's; a key found in neither
        /// yields null.
        /// </summary>
        private object FindStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
