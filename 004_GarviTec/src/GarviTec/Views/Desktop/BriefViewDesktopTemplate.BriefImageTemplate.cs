/*
 * Builds, in code, the view for one brief entry: an image above a one-line caption, bound to the
 * item's Uri and Caption. Tapping the image runs a command taken from briefView's binding context,
 * with the item itself as parameter.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarviTec.CustomControl;
using FFImageLoading.Forms;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Border;

namespace GarviTec.Views.Desktop
{
    public partial class BriefViewDesktopTemplate : Grid
    {
        private View CreateBriefItem()
        {
            var stack = new StackLayout
            {
                StyleId = "stack",
                Padding = new Thickness(4)
            };

            // Downsampling to the 116-unit view size, in device-independent units, decodes the
            // picture at display size rather than at full source resolution.
            var image = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                DownsampleToViewSize = true,
                DownsampleUseDipUnits = true,
                HeightRequest = 116,
                WidthRequest = 116
            };
            image.SetBinding(CachedImage.SourceProperty, "Uri");

            var tap = new TapGestureRecognizer();
            // The command path is resolved against briefView, not the item, so every entry's tap
            // goes to the same ImageTappedCommand.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ImageTappedCommand", source: briefView));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            image.GestureRecognizers.Add(tap);
            stack.Children.Add(image);

            var caption = new Label
            {
                Margin = new Thickness(0),
                FontSize = 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                WidthRequest = 116
            };
            // The tooltip repeats the Caption, so text cut off by tail truncation on this single
            // 116-wide line can still be read.
            caption.SetValue(TooltipEffect.PositionProperty, TooltipPosition.Right);
            caption.SetBinding(TooltipEffect.TextProperty, "Caption");
            caption.SetBinding(Label.TextProperty, "Caption");
            // As a dynamic resource, the color follows later changes to ContentColor.
            caption.SetDynamicResource(Label.TextColorProperty, "ContentColor");
            stack.Children.Add(caption);

            return stack;
        }
    }
}
