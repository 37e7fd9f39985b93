/*
 * Builds the participant-picker page entirely in code, binding each control to properties and
 * commands of the page's BindingContext. The search entry and the agency and status combo boxes
 * pass their changes to the page's event handlers. The member list, empty-state label, busy
 * spinner and confirm button are driven only by bindings and triggers. Both list item templates
 * start from CreateMemberRow, and the selected template adds a tick column. Colours, fonts and
 * styles come through GetResource, which looks in page resources first and then in application
 * resources.
 */
using GarviTec.Converters;
using GarviTec.CustomControl;
using GarviTec.Validator;
using GarviTec.ViewModels.Communications;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.EffectsView;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class AddGroupParticipantPage : ContentPage
    {
        /// <summary>
        /// These controls are kept as fields so the rest of the class can reach them after
        /// InitializeComponent runs; emptyMessageLabel is also the binding source of the list's
        /// hiding trigger.
        /// </summary>
        private ActivityIndicator activityIndicator;
        private BorderlessEntry searchDirectory;
        private SfComboBox agencyComboBox;
        private Label emptyMessageLabel;
        private SfListView membersList;

        public AddGroupParticipantPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resources are filled first because every later GetResource call reads from them,
        /// including the converter lookup inside row templates. The list switches to multiple
        /// selection only when IsGroupChat is true. It hides itself whenever the empty-message
        /// label is visible, and the label is added after it so it sits above it in the same cell.
        /// The back link shows only on UWP, where the navigation bar's back button is turned off.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new Styles());
            Resources.Add("NullToVisibilityConverter", new NullToVisibilityConverter());

            Title = "Add Participants";
            BackgroundColor = GetResource<Color>("AppBackgroundColor");
            NavigationPage.SetHasBackButton(this, Device.RuntimePlatform != Device.UWP);

            var pageGrid = new Grid();
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Back link
            var backLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            backLayout.Children.Add(new Label
            {
                FontFamily = GetResource<string>("Icons"),
                FontSize = 14d,
                Text = GetResource<string>("BackArrowIcon"),
                TextColor = GetResource<Color>("ButtonBackgroundColor")
            });
            backLayout.Children.Add(new Label
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 14d,
                Text = "BACK",
                TextColor = GetResource<Color>("ButtonBackgroundColor")
            });

            var backButton = new SfEffectsView
            {
                Margin = new Thickness(8, 6, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = Device.RuntimePlatform == Device.UWP,
                Content = backLayout
            };
            Grid.SetRow(backButton, 0);
            Grid.SetColumn(backButton, 0);
            Grid.SetColumnSpan(backButton, 2);
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.Tapped += BackButton_Tapped;
            backButton.GestureRecognizers.Add(backTap);
            pageGrid.Children.Add(backButton);

            // Content
            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);
            Grid.SetColumnSpan(contentGrid, 2);

            var mainGrid = new Grid
            {
                Padding = new Thickness(20),
                ColumnSpacing = 0d,
                RowSpacing = 0d
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Device.RuntimePlatform == Device.UWP ? 40 : 36) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsRunning = true,
                Color = GetResource<Color>("ButtonBackgroundColor")
            };
            Grid.SetRow(activityIndicator, 0);
            Grid.SetRowSpan(activityIndicator, 4);
            Grid.SetColumnSpan(activityIndicator, 2);
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.OneWay));
            mainGrid.Children.Add(activityIndicator);

            // Search bar
            var searchFrame = new Frame
            {
                Margin = new Thickness(0, 0, 0, 16),
                Padding = new Thickness(0),
                BackgroundColor = GetResource<Color>("SearchBarBackgroundColor"),
                CornerRadius = 5f,
                HasShadow = Device.RuntimePlatform != Device.iOS
            };
            Grid.SetRow(searchFrame, 0);
            Grid.SetColumnSpan(searchFrame, 2);

            var searchGrid = new Grid();
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var searchMargin = new Thickness(0);
            if (Device.RuntimePlatform == Device.Android)
                searchMargin = new Thickness(5, 0, 0, 0);
            else if (Device.RuntimePlatform == Device.iOS)
                searchMargin = new Thickness(10, 0, 0, 0);

            searchDirectory = new BorderlessEntry
            {
                Margin = searchMargin,
                BackgroundColor = Color.Transparent,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = 14d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsSpellCheckEnabled = false,
                Keyboard = Keyboard.Text,
                Placeholder = "Search",
                ReturnType = ReturnType.Search,
                TextColor = GetResource<Color>("ContentTextColor")
            };
            Grid.SetColumn(searchDirectory, 0);
            searchDirectory.TextChanged += searchDirectory_TextChanged;
            searchGrid.Children.Add(searchDirectory);

            var searchButton = new Button
            {
                Margin = new Thickness(0, 0, 8, 0),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                FontFamily = GetResource<string>("Icons"),
                HeightRequest = 36d,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = GetResource<string>("SearchIcon"),
                TextColor = GetResource<Color>("SearchBarIconColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25d
            };
            Grid.SetColumn(searchButton, 1);
            searchGrid.Children.Add(searchButton);

            searchFrame.Content = searchGrid;
            mainGrid.Children.Add(searchFrame);

            // Filter headers
            var agencyHeader = new Label
            {
                Margin = new Thickness(0, 0, 0, 6),
                Style = GetResource<Style>("DirectoryComboBoxHeaderLabelStyle"),
                Text = "Agency"
            };
            Grid.SetRow(agencyHeader, 1);
            Grid.SetColumn(agencyHeader, 0);
            mainGrid.Children.Add(agencyHeader);

            var statusHeader = new Label
            {
                Style = GetResource<Style>("DirectoryComboBoxHeaderLabelStyle"),
                Text = "Status"
            };
            Grid.SetRow(statusHeader, 1);
            Grid.SetColumn(statusHeader, 1);
            mainGrid.Children.Add(statusHeader);

            // Agency filter
            var agencyFrame = new Frame
            {
                Margin = new Thickness(0, 0, 16, 0),
                Style = GetResource<Style>("DirectoryFrameDropDownStyle")
            };
            Grid.SetRow(agencyFrame, 2);
            Grid.SetColumn(agencyFrame, 0);

            agencyComboBox = new SfComboBox
            {
                StyleId = "agencyComboBox",
                DisplayMemberPath = "Name",
                ShowClearButton = false,
                Style = GetResource<Style>("DirectoryComboBoxStyle")
            };
            agencyComboBox.SetBinding(SfComboBox.DataSourceProperty, new Binding("IncidentAgencies"));
            agencyComboBox.SetBinding(SfComboBox.SelectedItemProperty, new Binding("SelectedAgency", BindingMode.OneWay));
            agencyComboBox.SelectionChanged += agencyComboBox_SelectionChanged;
            agencyFrame.Content = agencyComboBox;
            mainGrid.Children.Add(agencyFrame);

            // Status filter
            var statusFrame = new Frame
            {
                Style = GetResource<Style>("DirectoryFrameDropDownStyle")
            };
            Grid.SetRow(statusFrame, 2);
            Grid.SetColumn(statusFrame, 1);

            var statusComboBox = new SfComboBox
            {
                StyleId = "agentStatusComboBox",
                ShowClearButton = false,
                Style = GetResource<Style>("DirectoryComboBoxStyle")
            };
            statusComboBox.SetBinding(SfComboBox.DataSourceProperty, new Binding("Status"));
            statusComboBox.SetBinding(SfComboBox.SelectedItemProperty, new Binding("SelectedStatus", BindingMode.OneWay));
            statusComboBox.SelectionChanged += agentStatusComboBox_SelectionChanged;
            statusFrame.Content = statusComboBox;
            mainGrid.Children.Add(statusFrame);

            // Empty message
            emptyMessageLabel = new Label
            {
                FontSize = 16d,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Members not found",
                TextColor = GetResource<Color>("ContentTextColor"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(emptyMessageLabel, 3);
            Grid.SetColumnSpan(emptyMessageLabel, 2);
            emptyMessageLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEmptyMessageVisible"));

            // Members list
            membersList = new SfListView
            {
                StyleId = "membersList",
                Margin = new Thickness(0, 16, 0, 0),
                AutoFitMode = AutoFitMode.Height,
                IsVisible = true,
                ItemSpacing = new Thickness(0),
                SelectionBackgroundColor = GetResource<Color>("LeadsListSelectedItemColor"),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None
            };
            Grid.SetRow(membersList, 3);
            Grid.SetColumnSpan(membersList, 2);
            membersList.SetBinding(SfListView.ItemsSourceProperty, new Binding("SelectedIncidentAgents"));
            membersList.SetBinding(SfListView.SelectedItemsProperty, new Binding("SelectedMembers"));

            var membersDataSource = new Syncfusion.DataSource.DataSource();
            membersDataSource.SortDescriptors.Add(new Syncfusion.DataSource.SortDescriptor
            {
                Direction = Syncfusion.DataSource.ListSortDirection.Ascending,
                PropertyName = "Name"
            });
            membersList.DataSource = membersDataSource;

            var groupChatTrigger = new DataTrigger(typeof(SfListView))
            {
                Binding = new Binding("IsGroupChat", BindingMode.OneWay),
                Value = "True"
            };
            groupChatTrigger.Setters.Add(new Setter
            {
                Property = SfListView.SelectionModeProperty,
                Value = Syncfusion.ListView.XForms.SelectionMode.Multiple
            });
            membersList.Triggers.Add(groupChatTrigger);

            var emptyMessageTrigger = new DataTrigger(typeof(SfListView))
            {
                Binding = new Binding("IsVisible", source: emptyMessageLabel),
                Value = "True"
            };
            emptyMessageTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.IsVisibleProperty,
                Value = false
            });
            membersList.Triggers.Add(emptyMessageTrigger);

            membersList.ItemTemplate = new DataTemplate(LoadMemberItemTemplate);
            membersList.SelectedItemTemplate = new DataTemplate(LoadSelectedMemberItemTemplate);
            mainGrid.Children.Add(membersList);

            mainGrid.Children.Add(emptyMessageLabel);
            contentGrid.Children.Add(mainGrid);

            // Confirm button
            var addButton = new Button
            {
                StyleId = "addButton",
                Margin = new Thickness(0, 0, 20, 20),
                BackgroundColor = GetResource<Color>("ButtonBackgroundColor"),
                CornerRadius = 25,
                FontFamily = GetResource<string>("Icons"),
                FontSize = 18d,
                HeightRequest = 50d,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = GetResource<string>("TickIcon"),
                TextColor = GetResource<Color>("ButtonTextColor"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 50d
            };
            addButton.SetBinding(Button.CommandProperty, new Binding("AddGroupMemberCommand"));
            contentGrid.Children.Add(addButton);

            pageGrid.Children.Add(contentGrid);
            Content = pageGrid;
        }

        /// <summary>
        /// A member row of the list (Views/Communications/AddGroupParticipantPage.xaml)
        /// </summary>
        private object LoadMemberItemTemplate()
        {
            // CreateMemberRow expects a Func<string, object>, so the generic lookup is passed as
            // the GetResource<object> method group.
            return CreateMemberRow(GetResource<object>);
        }

        /// <summary>
        /// A selected member row: the row with the tick mark
        /// </summary>
        private object LoadSelectedMemberItemTemplate()
        {
            var row = CreateMemberRow(GetResource<object>);
            // The shared row has two columns, so this auto-width column is index 2, where the tick
            // goes.
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var tickLabel = new Label
            {
                Margin = new Thickness(0, 0, 20, 0),
                FontFamily = GetResource<string>("Icons"),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Text = GetResource<string>("TickIcon"),
                TextColor = GetResource<Color>("SelectionTickMarkColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(tickLabel, 2);
            row.Children.Add(tickLabel);

            return row;
        }

        /// <summary>
        /// The participant row: the avatar (the initials, or the profile image when there is one) and the name
        /// </summary>
        internal static Grid CreateMemberRow(Func<string, object> findResource)
        {
            // Being static, this method reads styles, the converter and the name colour only
            // through findResource. If ProfileNameColor is missing, the null result makes the
            // unboxing cast to Color throw.
            var grid = new Grid
            {
                Margin = new Thickness(0, 4, 0, 4),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var styledAvatar = new SfAvatarView
            {
                CornerRadius = new Thickness(25),
                HeightRequest = 35,
                IsVisible = false,
                WidthRequest = 35,
                VerticalOptions = LayoutOptions.Start,
                Style = (Style)findResource("AvatarViewStyle")
            };
            // Both avatars start hidden and each is revealed by its own trigger on the converted
            // ProfileImageUri, this one on "True" and the image avatar on "False". At most one of
            // them is therefore shown per row.
            var styledAvatarTrigger = new DataTrigger(typeof(SfAvatarView))
            {
                Binding = new Binding("ProfileImageUri", converter: (IValueConverter)findResource("NullToVisibilityConverter")),
                Value = "True"
            };
            styledAvatarTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            styledAvatar.Triggers.Add(styledAvatarTrigger);
            grid.Children.Add(styledAvatar);

            var imageAvatar = new SfAvatarView
            {
                CornerRadius = new Thickness(25),
                HeightRequest = 35,
                IsVisible = false,
                WidthRequest = 35,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                ContentType = ContentType.Custom
            };
            // The image source binds to the row item's ProfileImageUri, so the custom avatar
            // displays that URI.
            var profileImage = new UriImageSource();
            profileImage.SetBinding(UriImageSource.UriProperty, "ProfileImageUri");
            imageAvatar.ImageSource = profileImage;
            var imageAvatarTrigger = new DataTrigger(typeof(SfAvatarView))
            {
                Binding = new Binding("ProfileImageUri", converter: (IValueConverter)findResource("NullToVisibilityConverter")),
                Value = "False"
            };
            imageAvatarTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            imageAvatar.Triggers.Add(imageAvatarTrigger);
            grid.Children.Add(imageAvatar);

            var nameLabel = new Label
            {
                FontSize = 16,
                TextColor = (Color)findResource("ProfileNameColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            grid.Children.Add(nameLabel);

            return grid;
        }

        /// <summary>
        /// Returns default(T) when neither dictionary holds the key. A stored value of another type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            return default(T);
        }
    }
}
