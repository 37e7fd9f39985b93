/*
 * Builds in code the list template for audio items. Each item becomes a 45‑unit row of three
 * columns: play and pause buttons sharing the first column, the audio name, and the playback
 * position. Colours, icon font and glyphs come from GetResource, which checks the view's own
 * resources before the application's. The buttons take their commands from the view's binding
 * context and pass the item itself as the parameter. Flags on the item decide which button and
 * whether the position are visible.
 */
using GarviTec.Converters;
using TORRERIO.Core.Control;
using Syncfusion.SfPopupLayout.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    public partial class NotesTabView : ContentView
    {
        /// <summary>
        /// Looks up the view's dictionary first, so a key defined there overrides the
        /// application-wide one. Callers cast the result, so a resource of another type makes that
        /// cast throw.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateAudioItemTemplate()
        {
            // The factory runs for every item the list realises, so each row gets its own controls
            // and repeats the resource lookups.
            return new DataTemplate(() =>
            {
                // Fixed widths of 50 and 60 with a star column between. In a 360‑wide row the name
                // column gets 360 − 50 − 60 = 250.
                var playAudioGrid = new Grid
                {
                    StyleId = "PlayAudioGrid",
                    Margin = new Thickness(0, 4, 0, 4),
                    BackgroundColor = (Color)GetResource("NotesTabSearchBackgroundColor"),
                    HeightRequest = 45,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50) },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(60) }
                    }
                };

                var playButton = new Button
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    FontFamily = (string)GetResource("Icons"),
                    FontSize = 20,
                    Text = (string)GetResource("PlayIcon"),
                    TextColor = (Color)GetResource("NotesTabAudioButtonColor")
                };
                Grid.SetColumn(playButton, 0);
                // With source set to this, the path resolves against the view rather than the
                // item, so the command lives on the page-level binding context.
                playButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.PlayAudioCommand", source: this));
                // The "." path passes the whole item, which tells the shared command which audio
                // to play.
                playButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                // Play and pause sit in the same cell. The item's IsPlayVisible and IsPauseVisble
                // flags decide which one shows, and both appear overlapped if both are true.
                playButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPlayVisible"));
                playAudioGrid.Children.Add(playButton);

                // A 20×20 button with corner radius 10, centred in the cell, draws a small
                // outlined circle.
                var pauseButton = new Button
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    BorderColor = (Color)GetResource("NotesTabAudioButtonColor"),
                    BorderWidth = 1,
                    CornerRadius = 10,
                    FontFamily = (string)GetResource("Icons"),
                    FontSize = 8,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = (string)GetResource("PauseIcon"),
                    TextColor = (Color)GetResource("NotesTabAudioButtonColor"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20
                };
                Grid.SetColumn(pauseButton, 0);
                pauseButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.PauseAudioCommand", source: this));
                pauseButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                pauseButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPauseVisble"));
                playAudioGrid.Children.Add(pauseButton);

                var audioNameLabel = new Label
                {
                    FontSize = 14,
                    TextColor = (Color)GetResource("ContentTextColor"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(audioNameLabel, 1);
                audioNameLabel.SetBinding(Label.TextProperty, new Binding("AudioName"));
                playAudioGrid.Children.Add(audioNameLabel);

                var positionLabel = new Label
                {
                    Margin = new Thickness(0, 0, 12, 0),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(positionLabel, 2);
                // Uses the same flag as the pause button, so the position shows only while pause
                // is offered.
                positionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPauseVisble"));
                positionLabel.SetBinding(Label.TextProperty, new Binding("CurrentAudioPosition"));
                // Takes its colour from the item's ContentTextColor property, whereas the name
                // label uses the resource of that key.
                positionLabel.SetBinding(Label.TextColorProperty, new Binding("ContentTextColor"));
                playAudioGrid.Children.Add(positionLabel);

                // An outer grid wraps the row and becomes the template's root view.
                var root = new Grid();
                root.Children.Add(playAudioGrid);
                return root;
            });
        }
    }
}
