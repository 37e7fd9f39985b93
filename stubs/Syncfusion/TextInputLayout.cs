// Stand-in for Syncfusion Xamarin controls (not served here): SfTextInputLayout (holds its input, leading and trailing views and the error state).
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    /// <summary>
    /// Holds the input, leading and trailing views as logical children and keeps the error flag and
    /// colors as plain properties; in this stub no floating hint, outline, error text or color
    /// change is drawn around the input, as Syncfusion's layout does.
    /// </summary>
    public enum ContainerType { Filled, Outlined, None }
    public enum ViewPosition { Inside, Outside }

    [ContentProperty("InputView")]
    public class SfTextInputLayout : View
    {
        public static readonly BindableProperty InputViewProperty = Bindable.Property<SfTextInputLayout>(nameof(InputView), typeof(View), null, (l, o, n) => l.Swap(o, n));
        public static readonly BindableProperty LeadingViewProperty = Bindable.Property<SfTextInputLayout>(nameof(LeadingView), typeof(View), null, (l, o, n) => l.Swap(o, n));
        public static readonly BindableProperty TrailingViewProperty = Bindable.Property<SfTextInputLayout>(nameof(TrailingView), typeof(View), null, (l, o, n) => l.Swap(o, n));
        /// <summary>
        /// Setting HasError changes nothing else in this stub; Syncfusion's layout shows its error
        /// text in ErrorColor when it is true.
        /// </summary>
        public static readonly BindableProperty HasErrorProperty = Bindable.Property<SfTextInputLayout>(nameof(HasError), typeof(bool), false);
        public static readonly BindableProperty ErrorColorProperty = Bindable.Property<SfTextInputLayout>(nameof(ErrorColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FocusedColorProperty = Bindable.Property<SfTextInputLayout>(nameof(FocusedColor), typeof(Color), Color.Default);
        public static readonly BindableProperty UnfocusedColorProperty = Bindable.Property<SfTextInputLayout>(nameof(UnfocusedColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ContainerBackgroundColorProperty = Bindable.Property<SfTextInputLayout>(nameof(ContainerBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ContainerTypeProperty = Bindable.Property<SfTextInputLayout>(nameof(ContainerType), typeof(ContainerType), ContainerType.Filled);
        public static readonly BindableProperty InputViewPaddingProperty = Bindable.Property<SfTextInputLayout>(nameof(InputViewPadding), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty OutlineCornerRadiusProperty = Bindable.Property<SfTextInputLayout>(nameof(OutlineCornerRadius), typeof(double), 4d);
        public static readonly BindableProperty TrailingViewPositionProperty = Bindable.Property<SfTextInputLayout>(nameof(TrailingViewPosition), typeof(ViewPosition), ViewPosition.Inside);

        public View InputView { get => (View)GetValue(InputViewProperty); set => SetValue(InputViewProperty, value); }
        public View LeadingView { get => (View)GetValue(LeadingViewProperty); set => SetValue(LeadingViewProperty, value); }
        public View TrailingView { get => (View)GetValue(TrailingViewProperty); set => SetValue(TrailingViewProperty, value); }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public Color ErrorColor { get => (Color)GetValue(ErrorColorProperty); set => SetValue(ErrorColorProperty, value); }
        public Color FocusedColor { get => (Color)GetValue(FocusedColorProperty); set => SetValue(FocusedColorProperty, value); }
        public Color UnfocusedColor { get => (Color)GetValue(UnfocusedColorProperty); set => SetValue(UnfocusedColorProperty, value); }
        public Color ContainerBackgroundColor { get => (Color)GetValue(ContainerBackgroundColorProperty); set => SetValue(ContainerBackgroundColorProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public Thickness InputViewPadding { get => (Thickness)GetValue(InputViewPaddingProperty); set => SetValue(InputViewPaddingProperty, value); }
        public double OutlineCornerRadius { get => (double)GetValue(OutlineCornerRadiusProperty); set => SetValue(OutlineCornerRadiusProperty, value); }
        public ViewPosition TrailingViewPosition { get => (ViewPosition)GetValue(TrailingViewPositionProperty); set => SetValue(TrailingViewPositionProperty, value); }

        void Swap(object oldView, object newView)
        {
            RemoveLogicalChild(oldView as Element);
            AddLogicalChild(newView as Element);
        }
    }
}
