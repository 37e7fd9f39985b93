/*
 * Builds in code the grid for one day of notes, bound to a Notes item. Row 0 holds the date on a
 * ruled line, and rows 1 to 8 hold four heading-and-list pairs for notes, videos, photos and audio
 * files. AddNoteList puts a pair's heading at the given row and its list in the row below, so the
 * calls pass the odd rows 1, 3, 5 and 7.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace TORRERIO.Core.Views
{
    public partial class NotesTabView : ContentView
    {
        /// <summary>
        /// One day of notes (the layout of Views/NotesTabView.xaml): the date, then the notes, videos, photos
        /// and audio files of that day, each list under its heading and shown only when it has items.
        /// </summary>
        private object CreateNoteItemTemplate()
        {
            var rootGrid = new Grid { RowSpacing = 0 };
            // Nine auto-height rows: one for the date and two for each of the four pairs.
            for (int row = 0; row < 9; row++)
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var dateGrid = new Grid { Margin = new Thickness(0, 0, 0, 5), HeightRequest = 20 };
            // The underscore line, pulled up by its negative top margin, shares the grid's single
            // cell with the date label. The label is added later, so it draws over the line, and
            // its white background and fixed width cut a gap in the line where the date sits.
            dateGrid.Children.Add(new Label
            {
                Margin = new Thickness(0, -10, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "________________________________________",
                TextColor = (Color)GetResource("NotesTabDateLineColor"),
                VerticalOptions = LayoutOptions.Center
            });
            var dateLabel = new Label
            {
                BackgroundColor = Color.White,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)GetResource("NotesTabDateLabelColor"),
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 172
            };
            dateLabel.SetBinding(Label.TextProperty, "Date");
            dateGrid.Children.Add(dateLabel);
            rootGrid.Children.Add(dateGrid);

            AddNoteList(rootGrid, 1, "Notes", "IsNotesVisible", "NarrativeNotes", new DataTemplate(CreateNotesLabelTemplate), null);
            AddNoteList(rootGrid, 3, "Videos", "IsVideoVisible", "Videos", new DataTemplate(CreateArtifactTemplate), "VideoSelectedCommand");
            AddNoteList(rootGrid, 5, "Photos", "IsPhotosVisible", "Photos", CreateLoadDataTemplate(), "PhotoSelectedCommand");
            AddNoteList(rootGrid, 7, "Audio files", "IsAudioVisible", "Audios", CreateAudioItemTemplate(), null);
            return rootGrid;
        }

        /// <summary>
        /// Adds a heading at the row and, under it, the list of the day's items of that kind.
        /// </summary>
        private void AddNoteList(Grid rootGrid, int row, string heading, string isVisiblePath, string itemsPath, DataTemplate itemTemplate, string tapCommandPath)
        {
            var headingLabel = new Label { Style = (Style)GetResource("NotesTabListHeadingStyle"), Text = heading };
            // The heading and the list bind to the same flag, so a kind with no items hides both.
            headingLabel.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            Grid.SetRow(headingLabel, row);
            rootGrid.Children.Add(headingLabel);

            var list = new SfListView
            {
                Margin = new Thickness(0, 12, 0, 20),
                AutoFitMode = AutoFitMode.Height,
                ItemTemplate = itemTemplate,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None
            };
            list.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            list.SetBinding(SfListView.ItemsSourceProperty, itemsPath);
            if (tapCommandPath != null)
                list.SetBinding(SfListView.TapCommandProperty, new Binding("BindingContext." + tapCommandPath, source: this));
            Grid.SetRow(list, row + 1);
            rootGrid.Children.Add(list);
        }
    }
}
