/*
 * Builds, in code, the view for one sent chat message: a row holding a time label, two overlapping
 * tick marks and a rounded bubble with the message text. Colors and styles are fetched from this
 * resource dictionary by key and cast, so each key must already be defined with the matching type
 * when this runs. Text and time come from bindings, so the caller supplies a binding context with
 * DateTime and Text properties.
 */
using GarviTec.Converters;
using CommonResources;
using Ralvelio.Security;
using Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORRERIO.Core;
using FFImageLoading.Svg.Forms;
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.TextInputLayout;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.ComboBox;

namespace TORRERIO.Core.Views
{
    public partial class Styles : ResourceDictionary
    {
        internal View CreateSentMessageView()
        {
            var grid = new Grid
            {
                Margin = new Thickness(20, 8, 20, 8),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The two Auto columns shrink to fit the time and the ticks, and the Star column gives
            // the bubble all remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var timeLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = (Color)this["VersionTextColor"],
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.End
            };
            // The format shows the hour without a leading zero, so a DateTime of 14:05 reads "2:05
            // PM" under an English culture.
            timeLabel.SetBinding(Label.TextProperty, new Binding("DateTime", stringFormat: "{0:h:mm tt}"));
            Grid.SetColumn(timeLabel, 0);
            grid.Children.Add(timeLabel);

            // A negative Spacing of -8 pulls the two tick labels over each other so they read as
            // one double mark.
            var tickMarks = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = -8,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(tickMarks, 1);
            tickMarks.Children.Add(new Label { Style = (Style)this["ChatReadTickMarkStyle"] });
            tickMarks.Children.Add(new Label { Style = (Style)this["ChatReadTickMarkStyle"] });
            grid.Children.Add(tickMarks);

            var bubble = new Frame
            {
                Padding = new Thickness(8),
                BackgroundColor = (Color)this["ButtonBackgroundColor"],
                CornerRadius = 8,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(bubble, 2);

            var bubbleContent = new Grid
            {
                Padding = new Thickness(4)
            };

            var messageLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)this["ButtonTextColor"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // This binding uses a relative path, so it resolves against the binding context
            // inherited from the returned grid.
            messageLabel.SetBinding(Label.TextProperty, "Text");
            bubbleContent.Children.Add(messageLabel);

            bubble.Content = bubbleContent;
            grid.Children.Add(bubble);

            return grid;
        }
    }
}
