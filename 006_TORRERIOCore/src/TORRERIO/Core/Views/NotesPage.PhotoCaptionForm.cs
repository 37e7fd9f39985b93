/*
 * Builds a popup layout in code for captioning a photo: a bordered text entry, an evidence
 * checkbox and an Add button in three rows. Each is bound by name to properties or a command on
 * whatever binding context the returned grid gets. Colors come from FindResource, which reads
 * parentValues, so that array must be set before LoadDataTemplate runs for local resources to
 * apply.
 */
namespace TORRERIO.Core.Views
{
	using GarviTec.CustomControl;
	using Syncfusion.XForms.Buttons;
	using Xamarin.Forms;
	using Xamarin.Forms.Internals;

	public partial class NotesPage : ContentPage
	{
		private sealed partial class PhotoCaptionForm
		{
			/// <summary>
			/// Elements searched in array order for resources, where the first one holding a key
			/// wins; null means only application resources are used.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var rootGrid = new Grid
				{
					Padding = new Thickness(30, 20, 30, 10),
					RowSpacing = 10
				};
				// Three fixed 50-unit rows hold the 48-high frame, the checkbox and the 48-high
				// button, one per row.
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

				var captionFrame = new Frame
				{
					Padding = new Thickness(0),
					BackgroundColor = (Color)FindResource("AppBackgroundColor"),
					BorderColor = (Color)FindResource("AudioPopupEnrtyBorderColor"),
					HasShadow = false,
					HeightRequest = 48
				};

				var photoCaption = new BorderlessEntry
				{
					Margin = new Thickness(15, 0, 0, 0),
					FontSize = 13,
					MaxLength = 20,
					Placeholder = "Enter Photo caption",
					PlaceholderColor = (Color)FindResource("PlaceHolderColor"),
					TextColor = (Color)FindResource("ContentTextColor")
				};
				Grid.SetColumn(photoCaption, 0);
				// Two-way binding writes typed text back to PhotoCaption, which MaxLength keeps to
				// at most 20 characters.
				photoCaption.SetBinding(Entry.TextProperty, new Binding("PhotoCaption", BindingMode.TwoWay));

				captionFrame.Content = photoCaption;
				// The frame gets no Grid.Row, so it takes the default row 0.
				rootGrid.Children.Add(captionFrame);

				var evidence = new SfCheckBox
				{
					Margin = new Thickness(0, 0, 0, 0),
					CheckedColor = Color.Blue,
					Text = "Evidence",
					TextColor = (Color)FindResource("ContentTextColor"),
					UncheckedColor = Color.Blue
				};
				evidence.SetValue(SfCheckBox.CornerRadiusProperty, 2d);
				Grid.SetRow(evidence, 1);
				evidence.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsPhotoEvidenceItemChecked", BindingMode.TwoWay));
				rootGrid.Children.Add(evidence);

				var addButton = new Button
				{
					BackgroundColor = (Color)FindResource("ButtonBackgroundColor"),
					CornerRadius = 6,
					HeightRequest = 48,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Text = "Add",
					TextColor = (Color)FindResource("ButtonTextColor")
				};
				Grid.SetRow(addButton, 2);
				addButton.SetBinding(Button.CommandProperty, new Binding("AddPhotoCaptionCommand"));
				rootGrid.Children.Add(addButton);

				var nameScope = new NameScope();
				// Registering names on a scope attached to the grid lets these controls be found
				// by name; StyleId is filled only when empty, so a preset one is kept.
				NameScope.SetNameScope(rootGrid, nameScope);
				((INameScope)nameScope).RegisterName("photoCaption", photoCaption);
				if (photoCaption.StyleId == null)
				{
					photoCaption.StyleId = "photoCaption";
				}
				((INameScope)nameScope).RegisterName("Evidence", evidence);
				if (evidence.StyleId == null)
				{
					evidence.StyleId = "Evidence";
				}

				return rootGrid;
			}

			private object FindResource(string key)
			{
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						// Entries that are not VisualElements, or that have no resources, are
						// skipped.
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
						{
							return value;
						}
					}
				}
				// A key found in no element falls through to the application dictionary, whose
				// indexer throws instead of returning null.
				return Application.Current.Resources[key];
			}
		}
	}
}
