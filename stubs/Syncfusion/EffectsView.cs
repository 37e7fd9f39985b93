// Stand-in for Syncfusion Xamarin controls (not served here): SfEffectsView (a content view; touch effects are not drawn).
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.EffectsView
{
    [Flags]
    public enum SfEffects { None = 0, Ripple = 2, Scale = 4, Selection = 8, Rotation = 16 }

    public class SfEffectsView : ContentView
    {
        public static readonly BindableProperty TouchDownEffectsProperty = Bindable.Property<SfEffectsView>(nameof(TouchDownEffects), typeof(SfEffects), SfEffects.Ripple);

        public SfEffects TouchDownEffects { get => (SfEffects)GetValue(TouchDownEffectsProperty); set => SetValue(TouchDownEffectsProperty, value); }
    }
}
