/*
 * Builds the notes tab in code. It has a hidden search row whose entry and filter button send the
 * typed text to SearchNotesCommand, and a paging list bound to NotesItem that a trigger hides
 * whenever the empty-notes label shows.
 */
using GarviTec.CustomControl;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TextInputLayout;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class NotesTabView : ContentView
    {
        private NotesTabView notesTabView;
        private BorderlessEntry searchNotes;
        private SfListView listView;
        private Label emptyMessage;

        private void InitializeComponent()
        {
            notesTabView = this;

            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml;assembly=TORRERIO.Core", UriKind.RelativeOrAbsolute), "Views/Styles.xaml", typeof(NotesTabView).Assembly, null);
            Resources = styles;

            var rootGrid = new Grid
            {
                Margin = new Thickness(20, 20, 20, 30)
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var searchGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 20),
                Padding = new Thickness(0),
                ColumnSpacing = 12,
                HeightRequest = 40,
                IsVisible = false
            };
            Grid.SetRow(searchGrid, 0);
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var searchLayout = new SfTextInputLayout
            {
                Margin = new Thickness(0, -7, 0, 0),
                ContainerBackgroundColor = (Color)GetStaticResource("NotesTabSearchBackgroundColor"),
                ContainerType = ContainerType.Filled,
                FocusedColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputViewPadding = new Thickness(16, 0, 0, 0),
                OutlineCornerRadius = 4,
                TrailingViewPosition = ViewPosition.Inside,
                UnfocusedColor = Color.Transparent
            };
            Grid.SetColumn(searchLayout, 0);

            var searchIcon = new Label
            {
                FontFamily = (string)GetStaticResource("Icons"),
                Text = (string)GetStaticResource("SearchIcon"),
                VerticalTextAlignment = TextAlignment.Center
            };
            searchLayout.TrailingView = searchIcon;

            searchNotes = new BorderlessEntry
            {
                StyleId = "searchNotes",
                FontSize = 14,
                HeightRequest = 36,
                Placeholder = "Search",
                ReturnType = ReturnType.Search
            };
            searchNotes.SetBinding(Entry.ReturnCommandProperty, new Binding("SearchNotesCommand"));
            searchNotes.SetBinding(Entry.ReturnCommandParameterProperty, new Binding("Text", source: searchNotes));
            searchLayout.InputView = searchNotes;
            searchGrid.Children.Add(searchLayout);

            var filterButton = new Button
            {
                Margin = new Thickness(0, 1, 0, 1),
                Padding = new Thickness(0),
                BackgroundColor = (Color)GetStaticResource("NotesTabSearchBackgroundColor"),
                CornerRadius = 4,
                FontFamily = (string)GetStaticResource("Icons"),
                FontSize = 16,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.End,
                Text = (string)GetStaticResource("FilterIcon"),
                TextColor = (Color)GetStaticResource("ContentTextColor"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(filterButton, 1);
            filterButton.SetBinding(Button.CommandProperty, new Binding("SearchNotesCommand"));
            filterButton.SetBinding(Button.CommandParameterProperty, new Binding("Text", source: searchNotes));
            searchGrid.Children.Add(filterButton);

            rootGrid.Children.Add(searchGrid);

            emptyMessage = new Label
            {
                StyleId = "emptyMessage",
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Text = "No notes available.",
                TextColor = (Color)GetStaticResource("ContentTextColor"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(emptyMessage, 1);

            listView = new SfListView
            {
                StyleId = "listView",
                AutoFitMode = AutoFitMode.DynamicHeight,
                LoadMoreOption = LoadMoreOption.AutoOnScroll,
                LoadMorePosition = LoadMorePosition.Bottom,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                LoadMoreTemplate = new DataTemplate(CreateLoadMoreTemplate),
                ItemTemplate = new DataTemplate(CreateNoteItemTemplate)
            };
            Grid.SetRow(listView, 1);
            listView.SetBinding(SfListView.IsBusyProperty, new Binding("IsLoadMoreNotes"));
            listView.SetBinding(SfListView.ItemsSourceProperty, new Binding("NotesItem"));
            listView.SetBinding(SfListView.LoadMoreCommandProperty, new Binding("LoadMoreNotesCommand"));

            var hideListTrigger = new DataTrigger(typeof(SfListView))
            {
                Binding = new Binding("IsVisible", source: emptyMessage),
                Value = "True"
            };
            hideListTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            listView.Triggers.Add(hideListTrigger);
            rootGrid.Children.Add(listView);

            var showEmptyTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("NotesItem.Count"),
                Value = "0"
            };
            showEmptyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            emptyMessage.Triggers.Add(showEmptyTrigger);
            rootGrid.Children.Add(emptyMessage);

            Content = rootGrid;
        }

        private object GetStaticResource(string key)
        {
            // Checks this view's own dictionary before the application's, and returns null when
            // neither holds the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
