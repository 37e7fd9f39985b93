// Stand-in for Syncfusion Xamarin controls (not served here): SfTabView and SfTabItem (items, selected index and its event).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// Keeps tab items, and the views they hold, as logical children and raises SelectionChanged
    /// when SelectedIndex moves to an index inside Items; this stub draws no header strip or tab
    /// content and has no tap or swipe handling, which Syncfusion's tab view provides.
    /// </summary>
    public enum TabDisplayMode { Text, Image }
    public enum TabHeaderPosition { Top, Bottom }
    public enum OverflowMode { Scroll, CenterButton }
    public enum SelectionIndicatorPosition { Top, Bottom, Fill }

    public class SelectionChangedEventArgs : EventArgs
    {
        internal SelectionChangedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    public class SelectionIndicatorSettings
    {
        public Color Color { get; set; }
        public SelectionIndicatorPosition Position { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }

    [ContentProperty("Content")]
    public class SfTabItem : View
    {
        public static readonly BindableProperty TitleProperty = Bindable.Property<SfTabItem>(nameof(Title), typeof(string), string.Empty);
        public static readonly BindableProperty ContentProperty = Bindable.Property<SfTabItem>(nameof(Content), typeof(View), null, (t, o, n) => t.Swap(o, n));
        public static readonly BindableProperty HeaderContentProperty = Bindable.Property<SfTabItem>(nameof(HeaderContent), typeof(View), null, (t, o, n) => t.Swap(o, n));
        public static readonly BindableProperty SelectionColorProperty = Bindable.Property<SfTabItem>(nameof(SelectionColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TitleFontColorProperty = Bindable.Property<SfTabItem>(nameof(TitleFontColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TitleFontSizeProperty = Bindable.Property<SfTabItem>(nameof(TitleFontSize), typeof(double), 14d);
        public static readonly BindableProperty TitleFontAttributesProperty = Bindable.Property<SfTabItem>(nameof(TitleFontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty TitleFontFamilyProperty = Bindable.Property<SfTabItem>(nameof(TitleFontFamily), typeof(string));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public View HeaderContent { get => (View)GetValue(HeaderContentProperty); set => SetValue(HeaderContentProperty, value); }
        public Color SelectionColor { get => (Color)GetValue(SelectionColorProperty); set => SetValue(SelectionColorProperty, value); }
        public Color TitleFontColor { get => (Color)GetValue(TitleFontColorProperty); set => SetValue(TitleFontColorProperty, value); }
        public double TitleFontSize { get => (double)GetValue(TitleFontSizeProperty); set => SetValue(TitleFontSizeProperty, value); }
        public FontAttributes TitleFontAttributes { get => (FontAttributes)GetValue(TitleFontAttributesProperty); set => SetValue(TitleFontAttributesProperty, value); }
        public string TitleFontFamily { get => (string)GetValue(TitleFontFamilyProperty); set => SetValue(TitleFontFamilyProperty, value); }

        void Swap(object oldView, object newView)
        {
            RemoveLogicalChild(oldView as Element);
            AddLogicalChild(newView as Element);
        }
    }

    // Every tab item (and its Content) is a logical child, so BindingContext reaches all tabs; the screen shows Items[SelectedIndex].
    [ContentProperty("Items")]
    public class SfTabView : View
    {
        public static readonly BindableProperty SelectedIndexProperty = Bindable.Property<SfTabView>(nameof(SelectedIndex), typeof(int), 0, (t, o, n) => t.OnSelectedIndexChanged((int)n), BindingMode.TwoWay);
        /// <summary>
        /// DisplayMode, EnableSwiping, TabHeaderPosition, TabHeight, VisibleHeaderCount,
        /// OverflowMode and SelectionIndicatorSettings are only stored in this stub; no code here
        /// reads them to lay out headers as Syncfusion does.
        /// </summary>
        public static readonly BindableProperty DisplayModeProperty = Bindable.Property<SfTabView>(nameof(DisplayMode), typeof(TabDisplayMode), TabDisplayMode.Text);
        public static readonly BindableProperty EnableSwipingProperty = Bindable.Property<SfTabView>(nameof(EnableSwiping), typeof(bool), true);
        public static readonly BindableProperty TabHeaderPositionProperty = Bindable.Property<SfTabView>(nameof(TabHeaderPosition), typeof(TabHeaderPosition), TabHeaderPosition.Top);
        public static readonly BindableProperty TabHeightProperty = Bindable.Property<SfTabView>(nameof(TabHeight), typeof(double), 48d);
        public static readonly BindableProperty VisibleHeaderCountProperty = Bindable.Property<SfTabView>(nameof(VisibleHeaderCount), typeof(double), -1d);
        public static readonly BindableProperty OverflowModeProperty = Bindable.Property<SfTabView>(nameof(OverflowMode), typeof(OverflowMode), OverflowMode.Scroll);
        /// <summary>
        /// CenterButtonView only becomes a logical child here; nothing places it in the header,
        /// unlike Syncfusion's center-button overflow mode.
        /// </summary>
        public static readonly BindableProperty CenterButtonViewProperty = Bindable.Property<SfTabView>(nameof(CenterButtonView), typeof(View), null, (t, o, n) => t.Swap(o, n));
        public static readonly BindableProperty SelectionIndicatorSettingsProperty = Bindable.Property<SfTabView>(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings));

        readonly List<SfTabItem> _items = new List<SfTabItem>();

        public SfTabView()
        {
            Items.CollectionChanged += OnItemsChanged;
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public TabItemCollection Items { get; } = new TabItemCollection();
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public TabDisplayMode DisplayMode { get => (TabDisplayMode)GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
        public bool EnableSwiping { get => (bool)GetValue(EnableSwipingProperty); set => SetValue(EnableSwipingProperty, value); }
        public TabHeaderPosition TabHeaderPosition { get => (TabHeaderPosition)GetValue(TabHeaderPositionProperty); set => SetValue(TabHeaderPositionProperty, value); }
        public double TabHeight { get => (double)GetValue(TabHeightProperty); set => SetValue(TabHeightProperty, value); }
        public double VisibleHeaderCount { get => (double)GetValue(VisibleHeaderCountProperty); set => SetValue(VisibleHeaderCountProperty, value); }
        public OverflowMode OverflowMode { get => (OverflowMode)GetValue(OverflowModeProperty); set => SetValue(OverflowModeProperty, value); }
        public View CenterButtonView { get => (View)GetValue(CenterButtonViewProperty); set => SetValue(CenterButtonViewProperty, value); }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); set => SetValue(SelectionIndicatorSettingsProperty, value); }

        // A tap on a tab header (or a swipe, or code) changes SelectedIndex; SelectionChanged follows.
        void OnSelectedIndexChanged(int index)
        {
            if (index >= 0 && index < Items.Count)
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(index));
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (SfTabItem item in _items.Except(Items).ToList())
            {
                _items.Remove(item);
                RemoveLogicalChild(item);
            }
            foreach (SfTabItem item in Items.Except(_items).ToList())
            {
                _items.Add(item);
                AddLogicalChild(item);
            }
        }

        void Swap(object oldView, object newView)
        {
            RemoveLogicalChild(oldView as Element);
            AddLogicalChild(newView as Element);
        }
    }
}
