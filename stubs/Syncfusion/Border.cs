// Stand-in for Syncfusion Xamarin controls (not served here): SfBorder (a content view that holds its border values).
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    /// <summary>
    /// Holds the border color, width, radius and dash values but, unlike the Syncfusion control,
    /// draws no border around its content.
    /// </summary>
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = Bindable.Property<SfBorder>(nameof(BorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = Bindable.Property<SfBorder>(nameof(BorderWidth), typeof(double), 1d);
        public static readonly BindableProperty CornerRadiusProperty = Bindable.Property<SfBorder>(nameof(CornerRadius), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty DashArrayProperty = Bindable.Property<SfBorder>(nameof(DashArray), typeof(double[]));

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double[] DashArray { get => (double[])GetValue(DashArrayProperty); set => SetValue(DashArrayProperty, value); }
    }
}
