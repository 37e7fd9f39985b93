// Stand-in for Syncfusion Xamarin controls (not served here): SfImageEditor (holds the image it shows; nothing is edited headless).
using Xamarin.Forms;

namespace Syncfusion.SfImageEditor.XForms
{
    public enum PanningMode { SingleFinger, TwoFinger }

    public class ToolbarSettings
    {
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>
    /// Source is only held and nothing is loaded, shown or edited. The zoom, panning and toolbar
    /// values change nothing, unlike the Syncfusion editor.
    /// </summary>
    public class SfImageEditor : View
    {
        public static readonly BindableProperty SourceProperty = Bindable.Property<SfImageEditor>(nameof(Source), typeof(ImageSource));
        public static readonly BindableProperty EnableZoomingProperty = Bindable.Property<SfImageEditor>(nameof(EnableZooming), typeof(bool), true);
        public static readonly BindableProperty PanningModeProperty = Bindable.Property<SfImageEditor>(nameof(PanningMode), typeof(PanningMode), PanningMode.TwoFinger);
        public static readonly BindableProperty ToolbarSettingsProperty = Bindable.Property<SfImageEditor>(nameof(ToolbarSettings), typeof(ToolbarSettings));

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool EnableZooming { get => (bool)GetValue(EnableZoomingProperty); set => SetValue(EnableZoomingProperty, value); }
        public PanningMode PanningMode { get => (PanningMode)GetValue(PanningModeProperty); set => SetValue(PanningModeProperty, value); }
        public ToolbarSettings ToolbarSettings { get => (ToolbarSettings)GetValue(ToolbarSettingsProperty); set => SetValue(ToolbarSettingsProperty, value); }
    }
}
