// Stand-in for Xamarin.Forms (not served here): VisualElement and View (visibility, enabling, sizes, focus, resources, triggers, behaviors, gestures).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class VisualElement : NavigableElement, IResourcesProvider
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true,
            propertyChanged: (b, o, n) => ((VisualElement)b).OnIsEnabledChanged(),
            coerceValue: (b, v) => (bool)v && ((VisualElement)b).IsEnabledCore);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d,
            coerceValue: (b, v) => Math.Min(1, Math.Max(0, (double)v)));
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;
        static readonly BindablePropertyKey WidthPropertyKey = BindableProperty.CreateReadOnly(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthProperty = WidthPropertyKey.BindableProperty;
        static readonly BindablePropertyKey HeightPropertyKey = BindableProperty.CreateReadOnly(nameof(Height), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = HeightPropertyKey.BindableProperty;

        static VisualElement s_focused;
        ObservableCollection<TriggerBase> _triggers;
        ObservableCollection<Behavior> _behaviors;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler MeasureInvalidated;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public double Width => (double)GetValue(WidthProperty);
        public double Height => (double)GetValue(HeightProperty);

        public bool IsResourcesCreated => HasOwnResources;

        public ResourceDictionary Resources { get => OwnResources; set => OwnResources = value; }

        public IList<TriggerBase> Triggers
        {
            get
            {
                if (_triggers == null)
                {
                    _triggers = new ObservableCollection<TriggerBase>();
                    _triggers.CollectionChanged += (s, e) =>
                    {
                        foreach (TriggerBase trigger in e.OldItems?.Cast<TriggerBase>() ?? Enumerable.Empty<TriggerBase>())
                            trigger.DetachFrom(this);
                        foreach (TriggerBase trigger in e.NewItems?.Cast<TriggerBase>() ?? Enumerable.Empty<TriggerBase>())
                            trigger.AttachTo(this);
                    };
                }
                return _triggers;
            }
        }

        public IList<Behavior> Behaviors
        {
            get
            {
                if (_behaviors == null)
                {
                    _behaviors = new ObservableCollection<Behavior>();
                    _behaviors.CollectionChanged += (s, e) =>
                    {
                        foreach (Behavior behavior in e.OldItems?.Cast<Behavior>() ?? Enumerable.Empty<Behavior>())
                            behavior.DetachFrom(this);
                        foreach (Behavior behavior in e.NewItems?.Cast<Behavior>() ?? Enumerable.Empty<Behavior>())
                            behavior.AttachTo(this);
                    };
                }
                return _behaviors;
            }
        }

        // XF 5: a disabled parent disables its children.
        protected virtual bool IsEnabledCore => !(Parent is VisualElement parent) || parent.IsEnabled;

        protected void RefreshIsEnabledProperty() => CoerceValue(IsEnabledProperty);

        void OnIsEnabledChanged()
        {
            foreach (Element child in LogicalChildrenInternal.ToArray())
                if (child is VisualElement visual)
                    visual.RefreshIsEnabledProperty();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            RefreshIsEnabledProperty();
        }

        /// <summary>
        /// Here focus is settled inside this stub. An enabled, visible element gets IsFocused at
        /// once, the element held in the static s_focused is unfocused, and true is returned.
        /// Xamarin.Forms instead raises a focus request for the platform renderer and returns that
        /// renderer's answer, which is false when nothing handles the request.
        /// </summary>
        public bool Focus()
        {
            if (IsFocused)
                return true;
            if (!IsEnabled || !IsVisible)
                return false;
            VisualElement previous = s_focused;
            s_focused = this;
            previous?.Unfocus();
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        /// <summary>
        /// This stub also changes IsFocused directly. In Xamarin.Forms, Unfocus only asks the
        /// platform to drop focus, and the renderer then updates IsFocused.
        /// </summary>
        public void Unfocus()
        {
            if (!IsFocused)
                return;
            if (ReferenceEquals(s_focused, this))
                s_focused = null;
            SetValue(IsFocusedPropertyKey, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        // Nothing is drawn: the natural size is what was requested (or nothing).
        protected virtual SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(Math.Max(0, WidthRequest), Math.Max(0, HeightRequest)));
        }

        protected void InvalidateMeasure() => MeasureInvalidated?.Invoke(this, EventArgs.Empty);

        // Gives the element a size, as the platform does once it is on screen.
        public void Layout(Rectangle bounds)
        {
            // Only Width and Height are stored, and bounds.X and bounds.Y are ignored in this
            // stub. Xamarin.Forms also sets X, Y and Bounds, and after OnSizeAllocated it raises
            // SizeChanged when the size has changed.
            bool changed = bounds.Width != Width || bounds.Height != Height;
            SetValue(WidthPropertyKey, bounds.Width);
            SetValue(HeightPropertyKey, bounds.Height);
            if (changed)
                OnSizeAllocated(bounds.Width, bounds.Height);
        }

        protected virtual void OnSizeAllocated(double width, double height)
        {
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public class GestureElement : Element
    {
        readonly ObservableCollection<IGestureRecognizer> _gestureRecognizers = new ObservableCollection<IGestureRecognizer>();

        public GestureElement()
        {
            _gestureRecognizers.CollectionChanged += (s, e) => View.OnGesturesChanged(this, e);
        }

        public IList<IGestureRecognizer> GestureRecognizers => _gestureRecognizers;

        internal override IEnumerable<Element> ContextChildren => base.ContextChildren.Concat(_gestureRecognizers.OfType<Element>());
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        readonly ObservableCollection<IGestureRecognizer> _gestureRecognizers = new ObservableCollection<IGestureRecognizer>();

        protected internal View()
        {
            _gestureRecognizers.CollectionChanged += (s, e) => OnGesturesChanged(this, e);
        }

        internal static void OnGesturesChanged(Element owner, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (Element old in e.OldItems?.OfType<Element>() ?? Enumerable.Empty<Element>())
                if (ReferenceEquals(old.Parent, owner))
                    old.Parent = null;
            foreach (Element added in e.NewItems?.OfType<Element>() ?? Enumerable.Empty<Element>())
                added.Parent = owner;
        }

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers => _gestureRecognizers;

        internal override IEnumerable<Element> ContextChildren => base.ContextChildren.Concat(_gestureRecognizers.OfType<Element>());
    }
}
