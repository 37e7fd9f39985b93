// Stand-in for Syncfusion Xamarin controls (not served here): SfGradientView and its linear gradient brush (values held, nothing drawn).
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
    public class SfGradientStop
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public abstract class SfGradientBrush
    {
        public ObservableCollection<SfGradientStop> GradientStops { get; } = new ObservableCollection<SfGradientStop>();
    }

    public class SfLinearGradientBrush : SfGradientBrush
    {
    }

    public class SfGradientView : View
    {
        public static readonly BindableProperty BackgroundBrushProperty = Bindable.Property<SfGradientView>(nameof(BackgroundBrush), typeof(SfGradientBrush));

        public SfGradientBrush BackgroundBrush { get => (SfGradientBrush)GetValue(BackgroundBrushProperty); set => SetValue(BackgroundBrushProperty, value); }
    }
}
