/*
 * Builds the group-creation page's controls in code: a back link shown only on UWP, a search
 * entry, agency and status combo boxes, a multi-select member list sorted by name, and a create
 * button. The bindings name view-model properties such as DirectorySearchCommand and
 * SelectedMembers, so the binding context must provide them.
 */
using System;
using GarviTec.Converters;
using GarviTec.CustomControl;
using GarviTec.Models;
using GarviTec.ViewModels.Communications;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.EffectsView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    public partial class NewGroupDirectoryPage : ContentPage
    {
        private ActivityIndicator activityIndicator;
        private BorderlessEntry searchDirectory;
        private SfListView membersList;
        private Label emptyMessageLabel;

        /// <summary>
        /// The empty-message label and the member list share row 3. A data trigger hides the list
        /// while the label is visible, so only one of them shows.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new Styles());
            Resources.Add("NullToVisibilityConverter", new NullToVisibilityConverter());

            Title = "New Group";
            BackgroundColor = (Color)GetResource("AppBackgroundColor");
            NavigationPage.SetHasBackButton(this, Device.RuntimePlatform != Device.UWP);

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Back link
            var backArrowLabel = new Label
            {
                FontFamily = (string)GetResource("Icons"),
                FontSize = 14,
                Text = (string)GetResource("BackArrowIcon"),
                TextColor = (Color)GetResource("ButtonBackgroundColor")
            };
            var backTextLabel = new Label
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 14,
                Text = "BACK",
                TextColor = (Color)GetResource("ButtonBackgroundColor")
            };
            var backStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            backStack.Children.Add(backArrowLabel);
            backStack.Children.Add(backTextLabel);

            var backEffectsView = new SfEffectsView
            {
                Margin = new Thickness(8, 6, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.UWP,
                VerticalOptions = LayoutOptions.Center,
                Content = backStack
            };
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.Tapped += BackButton_Tapped;
            backEffectsView.GestureRecognizers.Add(backTap);
            Grid.SetRow(backEffectsView, 0);
            Grid.SetColumn(backEffectsView, 0);
            Grid.SetColumnSpan(backEffectsView, 2);
            rootGrid.Children.Add(backEffectsView);

            // Content
            var contentGrid = new Grid
            {
                Padding = new Thickness(20),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid.SetRow(contentGrid, 1);
            Grid.SetColumnSpan(contentGrid, 2);

            activityIndicator = new ActivityIndicator
            {
                StyleId = "activityIndicator",
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true,
                VerticalOptions = LayoutOptions.Center,
                Color = (Color)GetResource("ButtonBackgroundColor")
            };
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.TwoWay));
            Grid.SetRow(activityIndicator, 0);
            Grid.SetRowSpan(activityIndicator, 4);
            Grid.SetColumnSpan(activityIndicator, 2);
            contentGrid.Children.Add(activityIndicator);

            // Search bar
            var searchGrid = new Grid();
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            Thickness searchMargin;
            if (Device.RuntimePlatform == Device.Android)
                searchMargin = new Thickness(5, 0, 0, 0);
            else if (Device.RuntimePlatform == Device.iOS)
                searchMargin = new Thickness(10, 0, 0, 0);
            else
                searchMargin = new Thickness(0);

            searchDirectory = new BorderlessEntry
            {
                StyleId = "searchDirectory",
                Margin = searchMargin,
                BackgroundColor = Color.Transparent,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsSpellCheckEnabled = false,
                Keyboard = Keyboard.Text,
                Placeholder = "Search",
                ReturnType = ReturnType.Search,
                TextColor = (Color)GetResource("ContentTextColor")
            };
            searchDirectory.SetBinding(Entry.ReturnCommandProperty, "DirectorySearchCommand");
            searchDirectory.SetBinding(Entry.ReturnCommandParameterProperty, new Binding("Text", source: searchDirectory));
            searchDirectory.TextChanged += searchDirectory_TextChanged;
            Grid.SetColumn(searchDirectory, 0);
            searchGrid.Children.Add(searchDirectory);

            var searchButton = new Button
            {
                Margin = new Thickness(0, 0, 8, 0),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                FontFamily = (string)GetResource("Icons"),
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = (string)GetResource("SearchIcon"),
                TextColor = (Color)GetResource("SearchBarIconColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25
            };
            Grid.SetColumn(searchButton, 1);
            searchGrid.Children.Add(searchButton);

            var searchFrame = new Frame
            {
                Margin = new Thickness(0, 0, 0, 16),
                Padding = new Thickness(0),
                BackgroundColor = (Color)GetResource("SearchBarBackgroundColor"),
                CornerRadius = 5f,
                HasShadow = Device.RuntimePlatform != Device.iOS,
                Content = searchGrid
            };
            Grid.SetRow(searchFrame, 0);
            Grid.SetColumnSpan(searchFrame, 2);
            contentGrid.Children.Add(searchFrame);

            // Filters
            var agencyHeaderLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 6),
                Style = (Style)GetResource("DirectoryComboBoxHeaderLabelStyle"),
                Text = "Agency"
            };
            Grid.SetRow(agencyHeaderLabel, 1);
            Grid.SetColumn(agencyHeaderLabel, 0);
            contentGrid.Children.Add(agencyHeaderLabel);

            var statusHeaderLabel = new Label
            {
                Style = (Style)GetResource("DirectoryComboBoxHeaderLabelStyle"),
                Text = "Status"
            };
            Grid.SetRow(statusHeaderLabel, 1);
            Grid.SetColumn(statusHeaderLabel, 1);
            contentGrid.Children.Add(statusHeaderLabel);

            var agencyComboBox = new SfComboBox
            {
                StyleId = "agencyComboBox",
                DisplayMemberPath = "Name",
                ShowClearButton = false,
                Style = (Style)GetResource("DirectoryComboBoxStyle")
            };
            agencyComboBox.SetBinding(SfComboBox.DataSourceProperty, "IncidentAgencies");
            agencyComboBox.SetBinding(SfComboBox.SelectedItemProperty, new Binding("SelectedAgency", BindingMode.TwoWay));
            agencyComboBox.SelectionChanged += agencyComboBox_SelectionChanged;

            var agencyFrame = new Frame
            {
                Margin = new Thickness(0, 0, 16, 0),
                Style = (Style)GetResource("DirectoryFrameDropDownStyle"),
                Content = agencyComboBox
            };
            Grid.SetRow(agencyFrame, 2);
            Grid.SetColumn(agencyFrame, 0);
            contentGrid.Children.Add(agencyFrame);

            var agentStatusComboBox = new SfComboBox
            {
                StyleId = "agentStatusComboBox",
                ShowClearButton = false,
                Style = (Style)GetResource("DirectoryComboBoxStyle")
            };
            agentStatusComboBox.SetBinding(SfComboBox.DataSourceProperty, "Status");
            agentStatusComboBox.SetBinding(SfComboBox.SelectedItemProperty, new Binding("SelectedStatus", BindingMode.TwoWay));
            agentStatusComboBox.SelectionChanged += agentStatusComboBox_SelectionChanged;

            var agentStatusFrame = new Frame
            {
                Style = (Style)GetResource("DirectoryFrameDropDownStyle"),
                Content = agentStatusComboBox
            };
            Grid.SetRow(agentStatusFrame, 2);
            Grid.SetColumn(agentStatusFrame, 1);
            contentGrid.Children.Add(agentStatusFrame);

            // Members list
            emptyMessageLabel = new Label
            {
                StyleId = "emptyMessageLabel",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Members not found",
                TextColor = (Color)GetResource("ContentTextColor"),
                VerticalTextAlignment = TextAlignment.Center
            };
            emptyMessageLabel.SetBinding(VisualElement.IsVisibleProperty, "IsEmptyMessageVisible");
            Grid.SetRow(emptyMessageLabel, 3);
            Grid.SetColumnSpan(emptyMessageLabel, 2);

            membersList = new SfListView
            {
                StyleId = "membersList",
                Margin = new Thickness(0, 16, 0, 0),
                AutoFitMode = AutoFitMode.Height,
                IsVisible = true,
                ItemSpacing = new Thickness(0),
                SelectionBackgroundColor = (Color)GetResource("LeadsListSelectedItemColor"),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple
            };
            membersList.SetBinding(SfListView.ItemsSourceProperty, "SelectedIncidentAgents");
            membersList.SetBinding(SfListView.SelectedItemsProperty, "SelectedMembers");

            var membersDataSource = new Syncfusion.DataSource.DataSource();
            membersDataSource.SortDescriptors.Add(new SortDescriptor
            {
                Direction = ListSortDirection.Ascending,
                PropertyName = "Name"
            });
            membersList.SetValue(SfListView.DataSourceProperty, membersDataSource);

            var emptyMessageTrigger = new DataTrigger(typeof(SfListView))
            {
                Binding = new Binding("IsVisible", source: emptyMessageLabel),
                Value = true
            };
            emptyMessageTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            membersList.Triggers.Add(emptyMessageTrigger);

            membersList.ItemTemplate = new DataTemplate(LoadItemTemplate);
            membersList.SelectedItemTemplate = new DataTemplate(LoadSelectedItemTemplate);
            Grid.SetRow(membersList, 3);
            Grid.SetColumnSpan(membersList, 2);
            contentGrid.Children.Add(membersList);

            contentGrid.Children.Add(emptyMessageLabel);
            rootGrid.Children.Add(contentGrid);

            // Create group button
            var createGroupButton = new Button
            {
                StyleId = "createGroupButton",
                Margin = new Thickness(0, 0, 20, 20),
                BackgroundColor = (Color)GetResource("ButtonBackgroundColor"),
                CornerRadius = 25,
                FontFamily = (string)GetResource("Icons"),
                FontSize = 18,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Rotation = 180,
                Text = (string)GetResource("BackArrowIcon"),
                TextColor = (Color)GetResource("ButtonTextColor"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 50
            };
            createGroupButton.SetBinding(Button.CommandProperty, "CreateNewGroupCommand");
            Grid.SetRow(createGroupButton, 1);
            Grid.SetColumnSpan(createGroupButton, 2);
            rootGrid.Children.Add(createGroupButton);

            Content = rootGrid;
        }

        /// <summary>
        /// A member row of the list (the row of Views/Communications/AddGroupParticipantPage.xaml)
        /// </summary>
        private object LoadItemTemplate()
        {
            return AddGroupParticipantPage.CreateMemberRow(GetResource);
        }

        /// <summary>
        /// A selected member row: the row with the tick mark
        /// </summary>
        private object LoadSelectedItemTemplate()
        {
            return new SelectedMemberTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        /// <summary>
        /// Checks the page's own dictionary before the application's and returns null if neither
        /// has the key.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Any exception from OnBackButtonPressed is caught and ignored.
        /// </summary>
        private void Terminate(object sender, EventArgs e)
        {
            try
            {
                OnBackButtonPressed();
            }

            catch (Exception)
            {

            }
        }
    }
}
