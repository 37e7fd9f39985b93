// Stand-in for Syncfusion Xamarin controls (not served here): SfRichTextEditor (holds its text; the screen types into Text).
using Xamarin.Forms;

namespace Syncfusion.XForms.RichTextEditor
{
    /// <summary>
    /// Stores the editor's text and settings as bindable properties only; this stub has no editing
    /// or toolbar code of its own, while Syncfusion's editor draws a rich-text area with a
    /// formatting toolbar.
    /// </summary>
    public enum AutoSizeOption { None, TextChanges }

    public class SfRichTextEditor : View
    {
        public static readonly BindableProperty TextProperty = Bindable.Property<SfRichTextEditor>(nameof(Text), typeof(string), string.Empty, null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceHolderProperty = Bindable.Property<SfRichTextEditor>(nameof(PlaceHolder), typeof(string), string.Empty);
        public static readonly BindableProperty DefaultFontColorProperty = Bindable.Property<SfRichTextEditor>(nameof(DefaultFontColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ShowToolbarProperty = Bindable.Property<SfRichTextEditor>(nameof(ShowToolbar), typeof(bool), true);
        public static readonly BindableProperty AutoSizeProperty = Bindable.Property<SfRichTextEditor>(nameof(AutoSize), typeof(AutoSizeOption), AutoSizeOption.None);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string PlaceHolder { get => (string)GetValue(PlaceHolderProperty); set => SetValue(PlaceHolderProperty, value); }
        public Color DefaultFontColor { get => (Color)GetValue(DefaultFontColorProperty); set => SetValue(DefaultFontColorProperty, value); }
        public bool ShowToolbar { get => (bool)GetValue(ShowToolbarProperty); set => SetValue(ShowToolbarProperty, value); }
        public AutoSizeOption AutoSize { get => (AutoSizeOption)GetValue(AutoSizeProperty); set => SetValue(AutoSizeProperty, value); }
    }
}
