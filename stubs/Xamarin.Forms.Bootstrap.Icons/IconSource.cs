// Stand-in for Xamarin.Forms.Bootstrap.Icons (not served here): IconSource, an ImageSource that names a Bootstrap icon and its color; no glyph is drawn.
namespace Xamarin.Forms.Bootstrap.Icons
{
    public enum BootstrapIcon
    {
        FileEarmarkPdf,
        FileEarmarkWord,
    }

    public class IconSource : ImageSource
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(BootstrapIcon), typeof(IconSource), default(BootstrapIcon));
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(IconSource), Color.Default);

        public BootstrapIcon Icon { get => (BootstrapIcon)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }

        public override string ToString() => "Icon: " + Icon;
    }
}
