/*
 * Builds the home page in code: a title bar with menu icon, title and notification badge, over a
 * popup layout wrapping four bottom tabs and a hidden no-access label.
 */
using TORRERIO.Core.ViewModels;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace TORRERIO.Core.Views
{
    public partial class HomeTabbedView : ContentPage
    {
        /// <summary>
        /// Hides the inherited Title string, so base.Title sets the page title while this label
        /// shows it in the bar.
        /// </summary>
        new Label Title;

        SfPopupLayout popupLayout;

        PopupView popupView;

        SfTabView tabView;

        Button commentICButton;

        SfTabItem brieftab;

        Grid briefView;

        SfTabItem leadtab;

        StackLayout leadsView;

        SfTabItem maptab;

        Grid mapView;

        SfTabItem communicationtab;

        Grid communicationView;

        Label emptyLabel;

        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;

            base.Title = "TORRERIO";

            var titleGrid = new Grid();
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Device.RuntimePlatform == Device.iOS ? new GridLength(20, GridUnitType.Star) : GridLength.Auto
            });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var menuImage = new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Phone,
                Source = "BurgerMenu.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20
            };
            Grid.SetColumn(menuImage, 0);
            var menuTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            menuTap.Tapped += TapGestureRecognizer_Tapped;
            menuImage.GestureRecognizers.Add(menuTap);
            titleGrid.Children.Add(menuImage);

            Title = new Label
            {
                Margin = new Thickness(-10, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "TORRERIO",
                TextColor = (Color)resources["NavigationBarTextColor"],
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(Title, 1);
            titleGrid.Children.Add(Title);

            var notificationBadge = new SfBadgeView
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BadgeSettings = new BadgeSetting
                {
                    BadgeAlignment = BadgeAlignment.End,
                    BadgeType = BadgeType.Secondary
                }
            };
            Grid.SetColumn(notificationBadge, 2);
            notificationBadge.SetBinding(SfBadgeView.BadgeTextProperty, "NotificationsCount");

            var notificationButton = new Button
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                FontFamily = (string)resources["Icons"],
                FontSize = 18,
                Text = (string)resources["EmptyNotificationIcon"],
                TextColor = Color.White
            };
            notificationButton.SetBinding(Button.CommandProperty, "NotificationCommand");
            notificationBadge.Content = notificationButton;
            titleGrid.Children.Add(notificationBadge);

            NavigationPage.SetTitleView(this, titleGrid);

            popupLayout = new SfPopupLayout { Padding = new Thickness(0) };
            popupLayout.SetBinding(SfPopupLayout.IsOpenProperty, "IsOpen");

            popupView = new PopupView
            {
                AnimationMode = AnimationMode.SlideOnBottom,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ShowCloseButton = false,
                ShowFooter = false,
                ShowHeader = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                PopupStyle = new PopupStyle
                {
                    BorderColor = Color.Transparent,
                    BorderThickness = 0,
                    CornerRadius = 0,
                    HeaderBackgroundColor = Color.Transparent
                }
            };

            var popupContentTemplate = new PopupContentTemplate();
            var popupTemplate = new DataTemplate(popupContentTemplate.LoadDataTemplate);
            popupContentTemplate.parentValues = new object[] { popupTemplate, popupView, popupLayout, this };
            popupContentTemplate.root = this;
            popupView.ContentTemplate = popupTemplate;
            popupLayout.PopupView = popupView;

            var contentGrid = new Grid();

            tabView = new SfTabView
            {
                BackgroundColor = (Color)resources["AppBackgroundColor"],
                DisplayMode = TabDisplayMode.Text,
                EnableSwiping = false,
                OverflowMode = OverflowMode.CenterButton,
                TabHeaderPosition = TabHeaderPosition.Bottom,
                TabHeight = 65,
                VisibleHeaderCount = 4,
                SelectionIndicatorSettings = new SelectionIndicatorSettings
                {
                    Position = SelectionIndicatorPosition.Bottom,
                    StrokeThickness = 0,
                    Color = Color.Transparent
                }
            };
            tabView.SelectionChanged += tabView_SelectionChanged;

            var centerButtonGrid = new Grid();
            commentICButton = new Button
            {
                Padding = new Thickness(0),
                BackgroundColor = (Color)resources["ButtonBackgroundColor"],
                FontFamily = (string)resources["Icons"],
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsEnabled = false,
                Rotation = 0,
                Text = (string)resources["ICCommandIcon"],
                TextColor = (Color)resources["ButtonTextColor"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 40
            };
            commentICButton.Clicked += IC_Clicked;
            if (Device.RuntimePlatform == Device.Android)
                commentICButton.CornerRadius = 40;
            else if (Device.RuntimePlatform == Device.iOS)
                commentICButton.CornerRadius = 20;

            var disabledTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsEnabled", source: commentICButton),
                Value = false
            };
            disabledTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Gray });
            disabledTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            commentICButton.Triggers.Add(disabledTrigger);

            centerButtonGrid.Children.Add(commentICButton);
            tabView.CenterButtonView = centerButtonGrid;

            briefView = new Grid();
            brieftab = new SfTabItem { Title = (string)resources["BriefIcon"], Content = briefView };
            tabView.Items.Add(brieftab);

            leadsView = new StackLayout();
            leadtab = new SfTabItem { Title = (string)resources["TeamIcon"], Content = leadsView };
            tabView.Items.Add(leadtab);

            mapView = new Grid();
            maptab = new SfTabItem { Title = (string)resources["MapIcon"], Content = mapView };
            tabView.Items.Add(maptab);

            communicationView = new Grid();
            communicationtab = new SfTabItem { Title = (string)resources["CommunicationIcon"], Content = communicationView };
            tabView.Items.Add(communicationtab);

            contentGrid.Children.Add(tabView);

            emptyLabel = new Label
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = false,
                Text = "No access to view the app",
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            contentGrid.Children.Add(emptyLabel);

            popupLayout.Content = contentGrid;
            Content = popupLayout;
        }
    }
}
