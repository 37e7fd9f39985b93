// Stand-in for Syncfusion Xamarin controls (not served here): SfBadgeView and BadgeSetting (a content view with its badge text).
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public enum BadgeAlignment { Start, Center, End }
    public enum BadgeType { Error, Info, None, Primary, Secondary, Success, Warning }

    public class BadgeSetting
    {
        public BadgeAlignment BadgeAlignment { get; set; }
        public BadgeType BadgeType { get; set; }
    }

    /// <summary>
    /// Only stores BadgeText and BadgeSettings: unlike the Syncfusion control, it draws no badge
    /// over its content.
    /// </summary>
    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty = Bindable.Property<SfBadgeView>(nameof(BadgeText), typeof(string), string.Empty);
        public static readonly BindableProperty BadgeSettingsProperty = Bindable.Property<SfBadgeView>(nameof(BadgeSettings), typeof(BadgeSetting));

        public string BadgeText { get => (string)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }
        public BadgeSetting BadgeSettings { get => (BadgeSetting)GetValue(BadgeSettingsProperty); set => SetValue(BadgeSettingsProperty, value); }
    }
}
