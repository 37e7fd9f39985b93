/*
 * Builds a Xamarin.Forms DataTemplate that draws a chat-style message bubble. LoadDataTemplate
 * returns a template whose factory builds the view tree: an outer grid holding a rounded gray
 * frame, which holds a four-row grid with the author name, a separator line, the message text and
 * a time footer. Labels bind to Author.Name, Text and DateTime on each item's binding context.
 * Colors and the converter are read from Application.Current.Resources each time the factory runs,
 * so those keys must exist by then or the lookup throws.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    public partial class Styles : ResourceDictionary
    {
        #region View Cell Templates
        public DataTemplate LoadDataTemplate()
		{
			// Xamarin.Forms calls this lambda each time it needs a new cell, so every cell gets
			// its own views and nothing is shared between rows.
			return new DataTemplate(() =>
			{
				Grid grid = new Grid();
				Frame frame = new Frame
				{
					BackgroundColor = (Color)Application.Current.Resources["GrayButtonColor"],
					CornerRadius = 8,
					HasShadow = false,
					Padding = new Thickness(0, 8, 16, 8),
					HorizontalOptions = LayoutOptions.StartAndExpand
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
				grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
				// The star row takes whatever height is left after the three Auto rows size to
				// their content, so the message text absorbs any extra space.
				grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
				grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
				Label authorNameLabel = new Label
				{
					Margin = new Thickness(8, 0, 0, 0),
					FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("12"),
				};
				authorNameLabel.SetValue(Grid.RowProperty, 0);
				authorNameLabel.SetBinding(Label.TextProperty, "Author.Name");
				// The text color is computed from the author name string by the shared converter,
				// called with parameter "1".
				authorNameLabel.SetBinding(Label.TextColorProperty,
					new Binding("Author.Name",
					converter: (IValueConverter)Application.Current.Resources["StringToColorConverter"],
					converterParameter: "1"));
				grid.Children.Add(authorNameLabel);
				BoxView horizontalLineView = new BoxView
				{
					BackgroundColor = (Color)Application.Current.Resources["SeparatorColor"],
					HeightRequest = 1,
					VerticalOptions = LayoutOptions.End
				};
				// The separator is wrapped in a StackLayout, and that layout is the child placed
				// in row 1.
				StackLayout stackLayout = new StackLayout();
				stackLayout.Children.Add(horizontalLineView);
				stackLayout.SetValue(Grid.RowProperty, 1);
				grid.Children.Add(stackLayout);
				Label textLabel = new Label
				{
					Padding = new Thickness(8, 0, 8, 0),
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("14"),
					HorizontalOptions = LayoutOptions.StartAndExpand,
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
				};
				textLabel.SetValue(Grid.RowProperty, 2);
				textLabel.SetBinding(Label.TextProperty, new Binding("Text"));
				textLabel.TextColor = (Color)Application.Current.Resources["ContentTextColor"];
				textLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				textLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
				grid.Children.Add(textLabel);
				Label footerLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("12"),
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
				};
				footerLabel.SetValue(Grid.RowProperty, 3);
				// The 12-hour format turns 21:05 into "9:05 PM" in en-US, with no leading zero on
				// the hour.
				footerLabel.SetBinding(Label.TextProperty, new Binding("DateTime", stringFormat: "{0:h:mm tt}"));
				footerLabel.TextColor = (Color)Application.Current.Resources["VersionTextColor"];
				footerLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End");
				grid.Children.Add(footerLabel);
				frame.Content = grid;
				// The wider right margin (48 versus 24) plus the frame's StartAndExpand keep the
				// bubble against the start edge.
				return new Grid
				{
					Margin = new Thickness(24, 8, 48, 8),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { frame }
				};
			});
		} 
		#endregion
	}
}
