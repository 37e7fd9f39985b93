// Stand-in for Syncfusion Xamarin controls (not served here): SfRichTextEditor (holds its text; the screen types into Text).
using Xamarin.Forms;

namespace Syncfusion.XForms.RichTextEditor
{
    public enum AutoSizeOption { None, TextChanges }

    public class SfRichTextEditor : View
    {
        public static readonly BindableProperty TextProperty = Bp.Of<SfRichTextEditor>(nameof(Text), typeof(string), string.Empty, null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceHolderProperty = Bp.Of<SfRichTextEditor>(nameof(PlaceHolder), typeof(string), string.Empty);
        public static readonly BindableProperty DefaultFontColorProperty = Bp.Of<SfRichTextEditor>(nameof(DefaultFontColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ShowToolbarProperty = Bp.Of<SfRichTextEditor>(nameof(ShowToolbar), typeof(bool), true);
        public static readonly BindableProperty AutoSizeProperty = Bp.Of<SfRichTextEditor>(nameof(AutoSize), typeof(AutoSizeOption), AutoSizeOption.None);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string PlaceHolder { get => (string)GetValue(PlaceHolderProperty); set => SetValue(PlaceHolderProperty, value); }
        public Color DefaultFontColor { get => (Color)GetValue(DefaultFontColorProperty); set => SetValue(DefaultFontColorProperty, value); }
        public bool ShowToolbar { get => (bool)GetValue(ShowToolbarProperty); set => SetValue(ShowToolbarProperty, value); }
        public AutoSizeOption AutoSize { get => (AutoSizeOption)GetValue(AutoSizeProperty); set => SetValue(AutoSizeProperty, value); }
    }
}
