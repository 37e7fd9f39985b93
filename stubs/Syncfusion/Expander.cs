// Stand-in for Syncfusion Xamarin controls (not served here): SfExpander (header and content; the content is shown while IsExpanded).
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    public enum AnimationEasing { Linear }

    // Header and Content are always logical children (BindingContext reaches both); the screen shows Content only while IsExpanded (a header tap toggles it).
    [ContentProperty("Content")]
    public class SfExpander : View
    {
        public static readonly BindableProperty HeaderProperty = Bindable.Property<SfExpander>(nameof(Header), typeof(View), null, (x, o, n) => x.Swap(o, n));
        public static readonly BindableProperty ContentProperty = Bindable.Property<SfExpander>(nameof(Content), typeof(View), null, (x, o, n) => x.Swap(o, n));
        public static readonly BindableProperty IsExpandedProperty = Bindable.Property<SfExpander>(nameof(IsExpanded), typeof(bool), false, null, BindingMode.TwoWay);
        /// <summary>
        /// AnimationDuration and AnimationEasing are only stored here, so IsExpanded shows or hides
        /// the content at once, whereas the library animates the expand and collapse over this
        /// duration with this easing.
        /// </summary>
        public static readonly BindableProperty AnimationDurationProperty = Bindable.Property<SfExpander>(nameof(AnimationDuration), typeof(double), 100d);
        public static readonly BindableProperty AnimationEasingProperty = Bindable.Property<SfExpander>(nameof(AnimationEasing), typeof(AnimationEasing), AnimationEasing.Linear);
        public static readonly BindableProperty HeaderBackgroundColorProperty = Bindable.Property<SfExpander>(nameof(HeaderBackgroundColor), typeof(Color), Color.Default);

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public double AnimationDuration { get => (double)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
        public AnimationEasing AnimationEasing { get => (AnimationEasing)GetValue(AnimationEasingProperty); set => SetValue(AnimationEasingProperty, value); }
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }

        void Swap(object oldView, object newView)
        {
            RemoveLogicalChild(oldView as Element);
            AddLogicalChild(newView as Element);
        }
    }
}
