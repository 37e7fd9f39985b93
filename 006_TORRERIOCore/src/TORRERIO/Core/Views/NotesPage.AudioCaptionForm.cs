/*
 * Builds a three-row audio caption form in code: a bordered caption entry beside an icon label, an
 * "Evidence" checkbox, and a Send button. The controls carry no data themselves. Their bindings
 * name RecordName, IsAudioEvidenceItemChecked and SendAudioCommand, which resolve against whatever
 * BindingContext the returned view inherits. GetColor fetches every theme color from the
 * application resources.
 */
namespace TORRERIO.Core.Views
{
	using GarviTec.CustomControl;
	using Syncfusion.XForms.Buttons;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class NotesPage : ContentPage
	{
		private sealed partial class AudioCaptionForm
		{
			/// <summary>
			/// Each call builds a fresh control tree and returns its root Grid typed as object, so
			/// callers never share controls.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var layout = new Grid
				{
					Padding = new Thickness(30, 20, 30, 10),
					RowSpacing = 10
				};
				// Each row is a fixed 50 units. The caption frame gets no SetRow call, so it lands
				// in row 0.
				layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
				layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
				layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

				var captionFrame = new Frame
				{
					Padding = new Thickness(0),
					BackgroundColor = GetColor("AppBackgroundColor"),
					BorderColor = GetColor("AudioPopupEnrtyBorderColor"),
					HasShadow = false,
					HeightRequest = 48
				};

				var captionGrid = new Grid();
				captionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				// The entry takes all remaining width, and the fixed 50-unit column holds the icon
				// label.
				captionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

				var audioFileName = new BorderlessEntry
				{
					StyleId = "audioFileName",
					Margin = new Thickness(15, 0, 0, 0),
					FontSize = 13,
					MaxLength = 20,
					Placeholder = "Enter Audio Caption",
					TextColor = GetColor("ContentTextColor")
				};
				Grid.SetColumn(audioFileName, 0);
				// TwoWay pushes typed text back to RecordName. MaxLength above caps it at 20
				// characters.
				audioFileName.SetBinding(Entry.TextProperty, new Binding("RecordName", BindingMode.TwoWay));
				captionGrid.Children.Add(audioFileName);

				var iconLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					Text = "",
					TextColor = GetColor("AudioPopupEnrtyBorderColor"),
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(iconLabel, 1);
				captionGrid.Children.Add(iconLabel);

				captionFrame.Content = captionGrid;
				layout.Children.Add(captionFrame);

				var evidence = new SfCheckBox
				{
					StyleId = "Evidence",
					Margin = new Thickness(0, 0, 0, 0),
					CheckedColor = Color.Blue,
					CornerRadius = 2,
					Text = "Evidence",
					TextColor = GetColor("ContentTextColor"),
					UncheckedColor = Color.Blue
				};
				Grid.SetRow(evidence, 1);
				// TwoWay, so tapping the box writes the new state to IsAudioEvidenceItemChecked.
				evidence.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsAudioEvidenceItemChecked", BindingMode.TwoWay));
				layout.Children.Add(evidence);

				var sendButton = new Button
				{
					BackgroundColor = GetColor("ButtonBackgroundColor"),
					CornerRadius = 6,
					HeightRequest = 48,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Text = "Send",
					TextColor = GetColor("ButtonTextColor")
				};
				Grid.SetRow(sendButton, 2);
				// The button's enabled state follows the bound command's CanExecute.
				sendButton.SetBinding(Button.CommandProperty, new Binding("SendAudioCommand"));
				layout.Children.Add(sendButton);

				return layout;
			}

			private static Color GetColor(string key)
			{
				// The indexer throws if the key is absent, and the cast throws if the resource is
				// not a Color.
				return (Color)Application.Current.Resources[key];
			}
		}
	}
}
