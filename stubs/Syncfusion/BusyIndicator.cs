// Stand-in for Syncfusion Xamarin controls (not served here): SfBusyIndicator (holds IsBusy; nothing is animated).
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public class SfBusyIndicator : View
    {
        public static readonly BindableProperty IsBusyProperty = Bindable.Property<SfBusyIndicator>(nameof(IsBusy), typeof(bool), false);

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    }
}
