// Stand-in for Syncfusion Xamarin controls (not served here): SfPopupLayout and PopupView (open/close, templated header and content made when open).
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Core
{
    public class CancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}

namespace Syncfusion.XForms.Android.PopupLayout
{
    public class SfPopupLayoutRenderer
    {
        /// <summary>
        /// Empty here, whereas the library's Init prepares its Android popup renderer.
        /// </summary>
        public static void Init()
        {
        }
    }
}

namespace Syncfusion.XForms.PopupLayout
{
    using CancelEventArgs = Syncfusion.XForms.Core.CancelEventArgs;

    public enum AnimationMode { Zoom, SlideOnBottom, None }
    public enum AutoSizeMode { Height, Width, None }

    public class PopupStyle
    {
        public Color BorderColor { get; set; }
        public double BorderThickness { get; set; }
        public double CornerRadius { get; set; }
        public Color HeaderBackgroundColor { get; set; }
    }

    // The popup's box: while open its logical children are the views made from HeaderTemplate (if ShowHeader) and ContentTemplate.
    public class PopupView : View
    {
        public static readonly BindableProperty HeaderTemplateProperty = Bindable.Property<PopupView>(nameof(HeaderTemplate), typeof(DataTemplate), null, (p, o, n) => p.Rebuild());
        public static readonly BindableProperty ContentTemplateProperty = Bindable.Property<PopupView>(nameof(ContentTemplate), typeof(DataTemplate), null, (p, o, n) => p.Rebuild());
        public static readonly BindableProperty ShowHeaderProperty = Bindable.Property<PopupView>(nameof(ShowHeader), typeof(bool), true, (p, o, n) => p.Rebuild());
        /// <summary>
        /// ShowFooter, ShowCloseButton, HeaderHeight, AnimationMode, AutoSizeMode and PopupStyle
        /// are only stored, so Rebuild makes no footer or close button and nothing is sized, styled
        /// or animated, unlike in the library.
        /// </summary>
        public static readonly BindableProperty ShowFooterProperty = Bindable.Property<PopupView>(nameof(ShowFooter), typeof(bool), true);
        public static readonly BindableProperty ShowCloseButtonProperty = Bindable.Property<PopupView>(nameof(ShowCloseButton), typeof(bool), true);
        public static readonly BindableProperty HeaderHeightProperty = Bindable.Property<PopupView>(nameof(HeaderHeight), typeof(double), 55d);
        public static readonly BindableProperty AnimationModeProperty = Bindable.Property<PopupView>(nameof(AnimationMode), typeof(AnimationMode), AnimationMode.Zoom);
        public static readonly BindableProperty AutoSizeModeProperty = Bindable.Property<PopupView>(nameof(AutoSizeMode), typeof(AutoSizeMode), AutoSizeMode.None);
        public static readonly BindableProperty PopupStyleProperty = Bindable.Property<PopupView>(nameof(PopupStyle), typeof(PopupStyle));

        View _header;
        View _content;
        bool _open;

        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
        public double HeaderHeight { get => (double)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
        public AnimationMode AnimationMode { get => (AnimationMode)GetValue(AnimationModeProperty); set => SetValue(AnimationModeProperty, value); }
        public AutoSizeMode AutoSizeMode { get => (AutoSizeMode)GetValue(AutoSizeModeProperty); set => SetValue(AutoSizeModeProperty, value); }
        public PopupStyle PopupStyle { get => (PopupStyle)GetValue(PopupStyleProperty); set => SetValue(PopupStyleProperty, value); }

        internal void SetOpen(bool open)
        {
            _open = open;
            Rebuild();
        }

        // Fresh content each time it opens (or a template changes while open); BindingContext comes from the popup layout.
        void Rebuild()
        {
            RemoveLogicalChild(_header);
            RemoveLogicalChild(_content);
            _header = _open && ShowHeader ? SfTemplates.Create(HeaderTemplate, BindingContext, this) : null;
            _content = _open ? SfTemplates.Create(ContentTemplate, BindingContext, this) : null;
            AddLogicalChild(_header);
            AddLogicalChild(_content);
        }
    }

    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty PopupViewProperty = Bindable.Property<SfPopupLayout>(nameof(PopupView), typeof(PopupView), null, (l, o, n) => l.OnPopupViewChanged((PopupView)o, (PopupView)n));
        public static readonly BindableProperty IsOpenProperty = Bindable.Property<SfPopupLayout>(nameof(IsOpen), typeof(bool), false, (l, o, n) => l.OnIsOpenChanged((bool)n), BindingMode.TwoWay);
        public static readonly BindableProperty StaysOpenProperty = Bindable.Property<SfPopupLayout>(nameof(StaysOpen), typeof(bool), false);
        public static readonly BindableProperty ClosePopupOnBackButtonPressedProperty = Bindable.Property<SfPopupLayout>(nameof(ClosePopupOnBackButtonPressed), typeof(bool), true);

        public SfPopupLayout()
        {
            PopupView = new PopupView();
        }

        /// <summary>
        /// Only Closing and Closed exist in this stub, whereas the library also raises Opening and
        /// Opened around showing the popup.
        /// </summary>
        public event EventHandler<CancelEventArgs> Closing;
        public event EventHandler Closed;

        public PopupView PopupView { get => (PopupView)GetValue(PopupViewProperty); set => SetValue(PopupViewProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public bool StaysOpen { get => (bool)GetValue(StaysOpenProperty); set => SetValue(StaysOpenProperty, value); }
        public bool ClosePopupOnBackButtonPressed { get => (bool)GetValue(ClosePopupOnBackButtonPressedProperty); set => SetValue(ClosePopupOnBackButtonPressedProperty, value); }

        // Where it shows does not matter headless.
        public void Show(double xPosition, double yPosition) => IsOpen = true;

        // Closing (cancelable), then closed. The screen stand-in calls this for `back` / a tap outside (when !StaysOpen).
        public void Dismiss() => IsOpen = false;

        void OnPopupViewChanged(PopupView oldView, PopupView newView)
        {
            oldView?.SetOpen(false);
            RemoveLogicalChild(oldView);
            AddLogicalChild(newView);
            newView?.SetOpen(IsOpen);
        }

        void OnIsOpenChanged(bool open)
        {
            if (!open)
            {
                var args = new CancelEventArgs();
                Closing?.Invoke(this, args);
                if (args.Cancel)
                {
                    IsOpen = true;
                    return;
                }
            }
            PopupView?.SetOpen(open);
            if (!open)
                Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    // Named by an alias in the app (never used).
    public class PopupLayout : ContentView
    {
    }
}
