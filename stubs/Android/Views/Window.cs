// Stand-in for Xamarin.Android (not served here): Android.Views.Window and its layout attributes; the values are kept, nothing is drawn.
namespace Android.Views
{
    public enum LayoutInDisplayCutoutMode
    {
        Default = 0,
        Never = 2,
    }

    public class WindowManagerLayoutParams
    {
        public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
    }

    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public Android.Graphics.Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }
}
