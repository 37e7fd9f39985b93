/*
 * Builds the group-creation page in code: a back link shown only on UWP, a header with group
 * picture and name, a multi-select member grid and a create button, all bound to the binding
 * context. An activity indicator bound to IsBusy dims content and button while visible.
 */
using GarviTec.Converters;
using GarviTec.Resources;
using GarviTec.UserControls;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.EffectsView;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class AddNewGroupPage : ContentPage
    {
        private AddNewGroupPage NewGroup;
        private ActivityIndicator activityIndicator;
        private ImageButton profilePictureButton;

        async void BackButton_Tapped(object sender, EventArgs e)
        {
            // Taps are ignored while busy, so the page cannot be popped mid-operation.
            if (NewGroup.IsBusy == true)
                return;
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Resources is assigned first because every FindResource call below reads it.
        /// </summary>
        private void InitializeComponent()
        {
            var stringToBoolConverter = new StringToBoolConverter();
            var inverseBooleanConverter = new InverseBooleanConverter();
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new Styles());
            resources.Add("StringToBoolConverter", stringToBoolConverter);
            resources.Add("InverseBooleanConverter", inverseBooleanConverter);
            resources.Add("NullToVisibilityConverter", new NullToVisibilityConverter());
            Resources = resources;

            NewGroup = this;
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("NewGroup", NewGroup);
            Title = "New Group";
            NavigationPage.SetHasBackButton(this, Device.RuntimePlatform != Device.UWP);

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            activityIndicator = new ActivityIndicator();
            profilePictureButton = new ImageButton { StyleId = "profilePictureButton" };

            // Back link
            var backLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            backLayout.Children.Add(new Label
            {
                FontFamily = FindResource<string>("Icons"),
                FontSize = 14d,
                Text = FindResource<string>("BackArrowIcon"),
                TextColor = FindResource<Color>("ButtonBackgroundColor")
            });
            backLayout.Children.Add(new Label
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 14d,
                Text = "BACK",
                TextColor = FindResource<Color>("ButtonBackgroundColor")
            });

            var backEffectsView = new SfEffectsView
            {
                Margin = new Thickness(8d, 6d, 0d, 0d),
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.UWP,
                VerticalOptions = LayoutOptions.Center,
                Content = backLayout
            };
            Grid.SetRow(backEffectsView, 0);
            Grid.SetColumn(backEffectsView, 0);
            Grid.SetColumnSpan(backEffectsView, 2);
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.Tapped += BackButton_Tapped;
            backEffectsView.GestureRecognizers.Add(backTap);
            rootGrid.Children.Add(backEffectsView);

            // Content
            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);
            Grid.SetColumnSpan(contentGrid, 2);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var contentBusyTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsVisible", source: activityIndicator),
                Value = true
            };
            contentBusyTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 });
            contentGrid.Triggers.Add(contentBusyTrigger);

            var headerLayout = new StackLayout
            {
                Padding = new Thickness(20d),
                BackgroundColor = FindResource<Color>("AppBackgroundColor"),
                Orientation = StackOrientation.Horizontal,
                Spacing = 16d
            };
            Grid.SetRow(headerLayout, 0);

            var cameraFrame = new Frame
            {
                Padding = new Thickness(0d),
                BackgroundColor = FindResource<Color>("FrameBorderColor"),
                CornerRadius = 40f,
                HasShadow = false,
                HeightRequest = 80d,
                WidthRequest = 80d,
                Content = new Label
                {
                    FontFamily = FindResource<string>("Icons"),
                    FontSize = 22d,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = FindResource<string>("CameraIcon"),
                    TextColor = FindResource<Color>("SecondaryTextColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                }
            };
            cameraFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", converter: inverseBooleanConverter, source: profilePictureButton));
            var cameraTap = new TapGestureRecognizer();
            cameraTap.SetBinding(TapGestureRecognizer.CommandProperty, "GroupImageCommand");
            cameraFrame.GestureRecognizers.Add(cameraTap);
            headerLayout.Children.Add(cameraFrame);

            profilePictureButton.Padding = new Thickness(0d);
            profilePictureButton.Aspect = Aspect.AspectFill;
            profilePictureButton.SetBinding(ImageButton.CommandProperty, "GroupImageCommand");
            profilePictureButton.CornerRadius = 40;
            profilePictureButton.HeightRequest = 80d;
            profilePictureButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("GroupImage", converter: stringToBoolConverter, converterParameter: "2"));
            profilePictureButton.SetBinding(ImageButton.SourceProperty, new Binding("GroupProfileImage", BindingMode.TwoWay));
            profilePictureButton.WidthRequest = 80d;
            headerLayout.Children.Add(profilePictureButton);

            var groupNameEntry = new Entry
            {
                FontSize = 14d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                MaxLength = 25,
                Placeholder = "Type Group Name",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            groupNameEntry.SetBinding(Entry.TextProperty, "GroupName");
            headerLayout.Children.Add(groupNameEntry);
            contentGrid.Children.Add(headerLayout);

            var participantsLayout = new StackLayout
            {
                Padding = new Thickness(20d, 0d, 20d, 0d),
                Spacing = 16d
            };
            Grid.SetRow(participantsLayout, 1);
            participantsLayout.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 18d,
                Text = "Group Participants",
                TextColor = FindResource<Color>("ContentTextColor")
            });

            var membersListView = new SfListView
            {
                AutoFitMode = AutoFitMode.Height,
                ItemSpacing = Device.RuntimePlatform == Device.UWP ? new Thickness(8d) : new Thickness(16d),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple
            };
            membersListView.SetBinding(SfListView.ItemsSourceProperty, "GroupMembers");
            var itemTemplateLoader = new ItemTemplateLoader
            {
                parentValues = new object[] { membersListView, participantsLayout, contentGrid, rootGrid, this },
                root = this
            };
            membersListView.ItemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            membersListView.LayoutManager = new Syncfusion.ListView.XForms.GridLayout
            {
                SpanCount = Device.Idiom == TargetIdiom.Phone ? 3 : 6
            };
            participantsLayout.Children.Add(membersListView);
            contentGrid.Children.Add(participantsLayout);
            rootGrid.Children.Add(contentGrid);

            // Create button
            var createButton = new Button
            {
                StyleId = "createButton",
                Margin = new Thickness(0d, 0d, 20d, 20d),
                BackgroundColor = FindResource<Color>("ButtonBackgroundColor"),
                CornerRadius = 25,
                FontFamily = FindResource<string>("Icons"),
                FontSize = 18d,
                HeightRequest = 50d,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Rotation = 180d,
                Text = FindResource<string>("BackArrowIcon"),
                TextColor = FindResource<Color>("ButtonTextColor"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 50d
            };
            Grid.SetRow(createButton, 2);
            Grid.SetColumnSpan(createButton, 2);
            createButton.SetBinding(Button.CommandProperty, "CreateGroupCommand");
            var createBusyTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsVisible", source: activityIndicator),
                Value = true
            };
            createBusyTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 });
            createButton.Triggers.Add(createBusyTrigger);
            rootGrid.Children.Add(createButton);

            // Busy indicator
            Grid.SetRowSpan(activityIndicator, 3);
            Grid.SetColumnSpan(activityIndicator, 2);
            activityIndicator.HorizontalOptions = LayoutOptions.Center;
            activityIndicator.IsRunning = true;
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.TwoWay));
            activityIndicator.VerticalOptions = LayoutOptions.Center;
            activityIndicator.Color = FindResource<Color>("ButtonBackgroundColor");
            rootGrid.Children.Add(activityIndicator);

            Content = rootGrid;
        }

        /// <summary>
        /// Checks page resources, then application resources; if neither has the key, returns
        /// default for T.
        /// </summary>
        private T FindResource<T>(string key)
        {
            object value;
            if (Resources.TryGetValue(key, out value)
                || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
                return (T)value;
            return default(T);
        }
    }
}
