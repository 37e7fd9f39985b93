/*
 * Loads a resource dictionary of shared styles from its XAML and builds, in code, the view for one
 * incoming chat message. CreateIncomingMessageTemplate returns a DataTemplate whose factory,
 * CreateIncomingMessageView, builds a new text-and-time bubble bound to the item's Text and
 * DateTime. Colors come from FindResourceColor, which searches this dictionary before the
 * application's resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
#pragma warning disable CS0612 // Type or member is obsolete
	[XamlFilePath("Views\\Styles.xaml")]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
	public partial class Styles : global::Xamarin.Forms.ResourceDictionary
	{
		public Styles()
		{
			InitializeComponent();
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823", Justification = "Generated code.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502", Justification = "Generated code.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506", Justification = "Generated code.")]
		private void __InitComponentRuntime()
		{
			// Fills this dictionary from its XAML, so any keys defined there can be found only
			// after this runs.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::GarviTec.Views.Styles));
		}

		internal DataTemplate CreateIncomingMessageTemplate()
		{
			// The template calls this factory for each view it creates, so rows never share view
			// instances.
			return new DataTemplate(CreateIncomingMessageView);
		}

		private object CreateIncomingMessageView()
		{
			var messageText = new Label
			{
				FontSize = 14,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = FindResourceColor("ContentTextColor"),
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(messageText, 0);
			messageText.SetBinding(Label.TextProperty, new Binding("Text"));

			var messageTime = new Label
			{
				FontSize = 12,
				HorizontalTextAlignment = TextAlignment.End,
				TextColor = FindResourceColor("VersionTextColor"),
				VerticalTextAlignment = TextAlignment.End
			};
			Grid.SetRow(messageTime, 1);
			// An item at 21:05 shows as 9:05 PM, with no leading zero on the hour.
			messageTime.SetBinding(Label.TextProperty, new Binding("DateTime", stringFormat: "{0:h:mm tt}"));

			var bubbleContent = new Grid
			{
				Padding = new Thickness(4)
			};
			// Two auto-height rows put the text above the timestamp, each row sized to its
			// content.
			bubbleContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			bubbleContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			bubbleContent.Children.Add(messageText);
			bubbleContent.Children.Add(messageTime);

			var bubble = new Frame
			{
				Padding = new Thickness(8),
				BackgroundColor = FindResourceColor("GrayButtonColor"),
				CornerRadius = 8f,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Content = bubbleContent
			};

			// The uneven 24 and 48 margins, together with the bubble's StartAndExpand, keep the
			// bubble against the left edge.
			var container = new Grid
			{
				Margin = new Thickness(24, 8, 48, 8),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			container.Children.Add(bubble);
			return container;
		}

		private Color FindResourceColor(string key)
		{
			object value;
			// Application.Current is checked because it can be null when no application exists.
			if (TryGetValue(key, out value) || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
			{
				// The cast throws if the key holds something other than a Color.
				return (Color)value;
			}
			// A missing key gives Color.Default instead of an error.
			return Color.Default;
		}
	}
#pragma warning restore CS0612 // Type or member is obsolete
}
