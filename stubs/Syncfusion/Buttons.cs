// Stand-in for Syncfusion Xamarin controls (not served here): SfButton, ToggleButton and SfCheckBox (text, command, checked state and their events).
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum Alignment { Start, Top, End, Bottom, Left, Right }

    public class SfButton : View
    {
        /// <summary>
        /// Text, colours, font, border and alignment are only stored for reading. Nothing is
        /// measured or drawn, whereas SfButton renders them.
        /// </summary>
        public static readonly BindableProperty TextProperty = Bindable.Property<SfButton>(nameof(Text), typeof(string), string.Empty);
        public static readonly BindableProperty TextColorProperty = Bindable.Property<SfButton>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = Bindable.Property<SfButton>(nameof(FontSize), typeof(double), 14d);
        public static readonly BindableProperty CommandProperty = Bindable.Property<SfButton>(nameof(Command), typeof(ICommand));
        public static readonly BindableProperty CommandParameterProperty = Bindable.Property<SfButton>(nameof(CommandParameter), typeof(object));
        public static readonly BindableProperty CornerRadiusProperty = Bindable.Property<SfButton>(nameof(CornerRadius), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty BorderColorProperty = Bindable.Property<SfButton>(nameof(BorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BorderThicknessProperty = Bindable.Property<SfButton>(nameof(BorderThickness), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty BorderWidthProperty = Bindable.Property<SfButton>(nameof(BorderWidth), typeof(double), 0d);
        public static readonly BindableProperty HasShadowProperty = Bindable.Property<SfButton>(nameof(HasShadow), typeof(bool), false);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = Bindable.Property<SfButton>(nameof(HorizontalTextAlignment), typeof(TextAlignment), TextAlignment.Center);
        public static readonly BindableProperty VerticalTextAlignmentProperty = Bindable.Property<SfButton>(nameof(VerticalTextAlignment), typeof(TextAlignment), TextAlignment.Center);
        /// <summary>
        /// ImageAlignment and ShowIcon have no matching properties here, unlike SfButton, which has
        /// both and draws an icon with them.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty = Bindable.Property<SfButton>("ImageAlignment", typeof(Alignment), Alignment.Start);
        public static readonly BindableProperty ShowIconProperty = Bindable.Property<SfButton>("ShowIcon", typeof(bool), false);

        /// <summary>
        /// Raised only by SendClicked, since nothing here takes touches, whereas the control raises
        /// it when the user taps the button.
        /// </summary>
        public event EventHandler Clicked;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }

        // A tap (for the screen stand-in): Clicked, then Command if it can execute.
        public void SendClicked()
        {
            if (!IsEnabled)
                return;
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        internal StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; }
    }

    // A tap toggles IsChecked (the screen stand-in sets it); every change raises StateChanged.
    public class ToggleButton : View
    {
        public static readonly BindableProperty IsCheckedProperty = Bindable.Property<ToggleButton>(nameof(IsChecked), typeof(bool?), false,
            (t, o, n) => t.StateChanged?.Invoke(t, new StateChangedEventArgs((bool?)n)), BindingMode.TwoWay);
        public static readonly BindableProperty TextProperty = Bindable.Property<ToggleButton>(nameof(Text), typeof(string), string.Empty);
        public static readonly BindableProperty TextColorProperty = Bindable.Property<ToggleButton>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = Bindable.Property<ToggleButton>(nameof(FontSize), typeof(double), 14d);
        public static readonly BindableProperty FontFamilyProperty = Bindable.Property<ToggleButton>(nameof(FontFamily), typeof(string));

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    }

    public class SfCheckBox : ToggleButton
    {
        /// <summary>
        /// The colours, corner radius, border, size and padding are only stored, whereas SfCheckBox
        /// paints the box with them.
        /// </summary>
        public static readonly BindableProperty CheckedColorProperty = Bindable.Property<SfCheckBox>(nameof(CheckedColor), typeof(Color), Color.Default);
        public static readonly BindableProperty UncheckedColorProperty = Bindable.Property<SfCheckBox>(nameof(UncheckedColor), typeof(Color), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = Bindable.Property<SfCheckBox>(nameof(CornerRadius), typeof(double), 0d);
        public static readonly BindableProperty BorderWidthProperty = Bindable.Property<SfCheckBox>(nameof(BorderWidth), typeof(double), 2d);
        public static readonly BindableProperty ControlSizeProperty = Bindable.Property<SfCheckBox>(nameof(ControlSize), typeof(double), 20d);
        public static readonly BindableProperty PaddingProperty = Bindable.Property<SfCheckBox>(nameof(Padding), typeof(Thickness), default(Thickness));

        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }
        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public double ControlSize { get => (double)GetValue(ControlSizeProperty); set => SetValue(ControlSizeProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }
}
