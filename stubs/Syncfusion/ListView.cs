// Stand-in for Syncfusion Xamarin controls (not served here): SfListView (item views made from ItemsSource through its DataSource, tap, selection, load more) and its layouts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum SelectionMode { None, Single, SingleDeselect, Multiple }
    /// <summary>
    /// Only Tap exists here, so selection follows taps alone, whereas the library also offers
    /// DoubleTap and Hold as selection gestures.
    /// </summary>
    public enum TouchGesture { Tap }
    public enum AutoFitMode { None, Height, DynamicHeight }
    public enum Orientation { Vertical, Horizontal }
    public enum LoadMoreOption { None, Auto, AutoOnScroll }
    public enum LoadMorePosition { Top, Bottom }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }

    public class ItemTappedEventArgs : EventArgs
    {
        internal ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        internal ItemSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
        // The app reads this name for the items that left the selection.
        public IList<object> ReferenceList => RemovedItems;
    }

    public abstract class LayoutBase : BindableObject
    {
        // Nothing scrolls headless: every item view is already there.
        public void ScrollToRowIndex(int rowIndex, ScrollToPosition position = ScrollToPosition.Start, bool disableAnimation = false)
        {
        }
    }

    public class LinearLayout : LayoutBase
    {
    }

    public class GridLayout : LayoutBase
    {
        public static readonly BindableProperty SpanCountProperty = Bindable.Property<GridLayout>(nameof(SpanCount), typeof(int), 2);

        public int SpanCount { get => (int)GetValue(SpanCountProperty); set => SetValue(SpanCountProperty, value); }
    }

    // The indicator the app puts in LoadMoreTemplate (it binds ActivityIndicator.IsRunningProperty on it).
    public class LoadMoreIndicator : ActivityIndicator
    {
    }

    public class SfListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = Bindable.Property<SfListView>(nameof(ItemsSource), typeof(IEnumerable), null, (l, o, n) => l.OnItemsSourceChanged());
        public static readonly BindableProperty ItemTemplateProperty = Bindable.Property<SfListView>(nameof(ItemTemplate), typeof(DataTemplate), null, (l, o, n) => l.RefreshItems(true));
        public static readonly BindableProperty SelectedItemTemplateProperty = Bindable.Property<SfListView>(nameof(SelectedItemTemplate), typeof(DataTemplate), null, (l, o, n) => l.RefreshItems(true));
        public static readonly BindableProperty LoadMoreTemplateProperty = Bindable.Property<SfListView>(nameof(LoadMoreTemplate), typeof(DataTemplate), null, (l, o, n) => l.UpdateLoadMoreView());
        public static readonly BindableProperty DataSourceProperty = Bindable.Property<SfListView>(nameof(DataSource), typeof(DataSource.DataSource), null, (l, o, n) => l.OnDataSourceChanged((DataSource.DataSource)o));
        public static readonly BindableProperty LayoutManagerProperty = Bindable.Property<SfListView>(nameof(LayoutManager), typeof(LayoutBase));
        public static readonly BindableProperty SelectionModeProperty = Bindable.Property<SfListView>(nameof(SelectionMode), typeof(SelectionMode), SelectionMode.Single);
        public static readonly BindableProperty SelectionGestureProperty = Bindable.Property<SfListView>(nameof(SelectionGesture), typeof(TouchGesture), TouchGesture.Tap);
        public static readonly BindableProperty SelectedItemProperty = Bindable.Property<SfListView>(nameof(SelectedItem), typeof(object), null, (l, o, n) => l.OnSelectedItemChanged(n), BindingMode.TwoWay);
        public static readonly BindableProperty SelectedItemsProperty = Bindable.Property<SfListView>(nameof(SelectedItems), typeof(ObservableCollection<object>), null, (l, o, n) => l.OnSelectedItemsChanged((ObservableCollection<object>)o), BindingMode.TwoWay);
        public static readonly BindableProperty SelectedIndexProperty = Bindable.Property<SfListView>(nameof(SelectedIndex), typeof(int), -1, (l, o, n) => l.OnSelectedIndexChanged((int)n), BindingMode.TwoWay);
        public static readonly BindableProperty TapCommandProperty = Bindable.Property<SfListView>(nameof(TapCommand), typeof(ICommand));
        public static readonly BindableProperty SelectionChangedCommandProperty = Bindable.Property<SfListView>(nameof(SelectionChangedCommand), typeof(ICommand));
        /// <summary>
        /// Nothing in this stub executes LoadMoreCommand, whereas the library runs it when the
        /// load-more row is reached or tapped, as LoadMoreOption says; here more items load only if
        /// the app runs the command itself.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = Bindable.Property<SfListView>(nameof(LoadMoreCommand), typeof(ICommand));
        public static readonly BindableProperty LoadMoreOptionProperty = Bindable.Property<SfListView>(nameof(LoadMoreOption), typeof(LoadMoreOption), LoadMoreOption.None, (l, o, n) => l.UpdateLoadMoreView());
        public static readonly BindableProperty LoadMorePositionProperty = Bindable.Property<SfListView>(nameof(LoadMorePosition), typeof(LoadMorePosition), LoadMorePosition.Bottom, (l, o, n) => l.Arrange());
        /// <summary>
        /// IsBusy, AutoFitMode, ItemSize, ItemSpacing, Orientation and the colour, scroll bar,
        /// scrolling and swiping values below are only stored and nothing in this stub reads them,
        /// whereas the library uses them to size, space, lay out and paint its rows and to show a
        /// busy indicator.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = Bindable.Property<SfListView>(nameof(IsBusy), typeof(bool), false);
        public static readonly BindableProperty AutoFitModeProperty = Bindable.Property<SfListView>(nameof(AutoFitMode), typeof(AutoFitMode), AutoFitMode.None);
        public static readonly BindableProperty ItemSizeProperty = Bindable.Property<SfListView>(nameof(ItemSize), typeof(double), 40d);
        public static readonly BindableProperty ItemSpacingProperty = Bindable.Property<SfListView>(nameof(ItemSpacing), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty OrientationProperty = Bindable.Property<SfListView>(nameof(Orientation), typeof(Orientation), Orientation.Vertical);
        public static readonly BindableProperty SelectionBackgroundColorProperty = Bindable.Property<SfListView>(nameof(SelectionBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FocusBorderColorProperty = Bindable.Property<SfListView>(nameof(FocusBorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty IsScrollBarVisibleProperty = Bindable.Property<SfListView>(nameof(IsScrollBarVisible), typeof(bool), true);
        public static readonly BindableProperty IsScrollingEnabledProperty = Bindable.Property<SfListView>(nameof(IsScrollingEnabled), typeof(bool), true);
        public static readonly BindableProperty AllowSwipingProperty = Bindable.Property<SfListView>(nameof(AllowSwiping), typeof(bool), false);

        sealed class Row
        {
            public object Item;
            public bool Selected;
            public View View;
        }

        List<Row> _rows = new List<Row>();
        List<View> _children = new List<View>();
        View _loadMoreView;
        bool _selecting;

        public SfListView()
        {
            LayoutManager = new LinearLayout();
            DataSource = new DataSource.DataSource();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate SelectedItemTemplate { get => (DataTemplate)GetValue(SelectedItemTemplateProperty); set => SetValue(SelectedItemTemplateProperty, value); }
        public DataTemplate LoadMoreTemplate { get => (DataTemplate)GetValue(LoadMoreTemplateProperty); set => SetValue(LoadMoreTemplateProperty, value); }
        public DataSource.DataSource DataSource { get => (DataSource.DataSource)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public LayoutBase LayoutManager { get => (LayoutBase)GetValue(LayoutManagerProperty); set => SetValue(LayoutManagerProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public TouchGesture SelectionGesture { get => (TouchGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ObservableCollection<object> SelectedItems { get => (ObservableCollection<object>)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public ICommand SelectionChangedCommand { get => (ICommand)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public LoadMoreOption LoadMoreOption { get => (LoadMoreOption)GetValue(LoadMoreOptionProperty); set => SetValue(LoadMoreOptionProperty, value); }
        public LoadMorePosition LoadMorePosition { get => (LoadMorePosition)GetValue(LoadMorePositionProperty); set => SetValue(LoadMorePositionProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public Color FocusBorderColor { get => (Color)GetValue(FocusBorderColorProperty); set => SetValue(FocusBorderColorProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public bool IsScrollingEnabled { get => (bool)GetValue(IsScrollingEnabledProperty); set => SetValue(IsScrollingEnabledProperty, value); }
        public bool AllowSwiping { get => (bool)GetValue(AllowSwipingProperty); set => SetValue(AllowSwipingProperty, value); }

        // ---- for the screen stand-in ----

        // The item views in display order (sorted/grouped by DataSource); each has its item as BindingContext.
        // The first time the list is drawn it reads a plain (not notifying) source again, as the native list does when it is created.
        public IReadOnlyList<View> ItemViews
        {
            get
            {
                if (!_drawn && (_drawn = true) && !(ItemsSource is INotifyCollectionChanged))
                {
                    DataSource?.Refresh();
                    RefreshItems();
                }
                return _rows.Select(r => r.View).ToList();
            }
        }

        bool _drawn;

        // A tap on an item: ItemTapped, TapCommand (with the ItemTappedEventArgs), then the selection as SelectionMode says.
        public void TapItem(object item)
        {
            var args = new ItemTappedEventArgs(item);
            ItemTapped?.Invoke(this, args);
            if (TapCommand?.CanExecute(args) == true)
                TapCommand.Execute(args);
            if (SelectionGesture == TouchGesture.Tap)
                ChangeSelection(item);
        }

        public void TapItemAt(int index)
        {
            IReadOnlyList<object> items = DisplayList;
            if (index >= 0 && index < items.Count)
                TapItem(items[index]);
        }

        // ---- items ----

        IReadOnlyList<object> DisplayList => DataSource != null ? DataSource.DisplayItems : SfTemplates.List(ItemsSource);

        ObservableCollection<object> Selection => SelectedItems ?? (SelectedItems = new ObservableCollection<object>());

        void OnItemsSourceChanged()
        {
            if (DataSource != null)
                DataSource.Source = ItemsSource;
            RefreshItems();
        }

        void OnDataSourceChanged(DataSource.DataSource oldSource)
        {
            if (oldSource != null)
            {
                oldSource.PropertyChanged -= OnDisplayItemsChanged;
                oldSource.Source = null;
            }
            if (DataSource != null)
            {
                DataSource.PropertyChanged += OnDisplayItemsChanged;
                DataSource.Source = ItemsSource;
            }
            RefreshItems();
        }

        void OnDisplayItemsChanged(object sender, PropertyChangedEventArgs e) => RefreshItems();

        // Keeps the views of items still shown, makes views for new ones (fresh content, BindingContext = item).
        void RefreshItems(bool rebuild = false)
        {
            List<Row> old = rebuild ? new List<Row>() : _rows;
            var rows = new List<Row>();
            foreach (object item in DisplayList)
            {
                bool selected = SelectedItemTemplate != null && SelectedItems?.Contains(item) == true;
                int index = old.FindIndex(r => Equals(r.Item, item) && r.Selected == selected);
                if (index >= 0)
                {
                    rows.Add(old[index]);
                    old.RemoveAt(index);
                    continue;
                }
                View view = SfTemplates.Create(selected ? SelectedItemTemplate : ItemTemplate, item, this) ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                rows.Add(new Row { Item = item, Selected = selected, View = view });
            }
            _rows = rows;
            Arrange();
        }

        void UpdateLoadMoreView()
        {
            _loadMoreView = LoadMoreOption != LoadMoreOption.None ? SfTemplates.Create(LoadMoreTemplate, null, this) : null;
            Arrange();
        }

        // Logical children in display order: [load more at Top] items [load more at Bottom].
        void Arrange()
        {
            var wanted = new List<View>();
            bool top = LoadMorePosition == LoadMorePosition.Top;
            if (_loadMoreView != null && top)
                wanted.Add(_loadMoreView);
            wanted.AddRange(_rows.Select(r => r.View));
            if (_loadMoreView != null && !top)
                wanted.Add(_loadMoreView);
            int same = 0;
            while (same < _children.Count && same < wanted.Count && ReferenceEquals(_children[same], wanted[same]))
                same++;
            for (int i = _children.Count - 1; i >= same; i--)
                RemoveLogicalChild(_children[i]);
            for (int i = same; i < wanted.Count; i++)
                AddLogicalChild(wanted[i]);
            _children = wanted;
        }

        // ---- selection ----

        int IndexOf(object item) => item == null ? -1 : DisplayList.ToList().IndexOf(item);

        void OnSelectionViewsChanged(object sender = null, NotifyCollectionChangedEventArgs e = null)
        {
            if (SelectedItemTemplate != null)
                RefreshItems();
        }

        void OnSelectedItemsChanged(ObservableCollection<object> oldItems)
        {
            if (oldItems != null)
                oldItems.CollectionChanged -= OnSelectionViewsChanged;
            if (SelectedItems != null)
                SelectedItems.CollectionChanged += OnSelectionViewsChanged;
            OnSelectionViewsChanged();
        }

        // Set from code or a binding: no selection events (Syncfusion raises them for touches only).
        void OnSelectedItemChanged(object item)
        {
            if (_selecting)
                return;
            _selecting = true;
            ObservableCollection<object> selection = Selection;
            if (item == null || SelectionMode != SelectionMode.Multiple)
                selection.Clear();
            if (item != null && !selection.Contains(item))
                selection.Add(item);
            SelectedIndex = IndexOf(item);
            _selecting = false;
        }

        void OnSelectedIndexChanged(int index)
        {
            if (_selecting)
                return;
            IReadOnlyList<object> items = DisplayList;
            if (index >= 0 && index < items.Count)
            {
                SelectedItem = items[index];
                return;
            }
            _selecting = true;
            Selection.Clear();
            SelectedItem = null;
            _selecting = false;
        }

        void ChangeSelection(object item)
        {
            if (SelectionMode == SelectionMode.None)
                return;
            ObservableCollection<object> selection = Selection;
            bool had = selection.Contains(item);
            var added = new List<object>();
            var removed = new List<object>();
            if (SelectionMode == SelectionMode.Multiple || (SelectionMode == SelectionMode.SingleDeselect && had))
            {
                (had ? removed : added).Add(item);
            }
            else
            {
                removed.AddRange(selection.Where(s => !Equals(s, item)));
                if (!had)
                    added.Add(item);
            }
            if (added.Count + removed.Count == 0)
                return;
            // No SelectionChanging is raised before the selection changes, so no handler can
            // cancel it, whereas the library raises that cancelable event first.
            _selecting = true;
            foreach (object r in removed)
                selection.Remove(r);
            foreach (object a in added)
                selection.Add(a);
            SelectedItem = added.Count > 0 ? item : selection.LastOrDefault();
            SelectedIndex = IndexOf(SelectedItem);
            _selecting = false;
            var args = new ItemSelectionChangedEventArgs(added, removed);
            SelectionChanged?.Invoke(this, args);
            if (SelectionChangedCommand?.CanExecute(args) == true)
                SelectionChangedCommand.Execute(args);
        }
    }
}
