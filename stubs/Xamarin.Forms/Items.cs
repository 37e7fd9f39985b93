// Stand-in for Xamarin.Forms (not served here): templates and item views (DataTemplate, DataTemplateSelector, Cell/ViewCell, ListView, ItemsView/CollectionView); item views are made from ItemsSource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class ElementTemplate
    {
        internal ElementTemplate()
        {
        }

        internal ElementTemplate(Type type) : this(() => Activator.CreateInstance(type))
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
        }

        internal ElementTemplate(Func<object> loadTemplate)
        {
            LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate));
        }

        // Set by XAML (and code) to build the content.
        public Func<object> LoadTemplate { get; set; }

        public object CreateContent()
        {
            if (LoadTemplate == null)
                throw new InvalidOperationException("LoadTemplate should not be null");
            if (this is DataTemplateSelector)
                throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            return LoadTemplate();
        }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, whose DataTemplate also offers SetBinding and SetValue and applies
    /// them to every content it creates, this stub has neither, so the content is exactly what
    /// LoadTemplate returns.
    /// </summary>
    public class DataTemplate : ElementTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(Type type) : base(type)
        {
        }

        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate)
        {
        }

        // The template for an item: a selector picks one, a plain template is itself.
        internal DataTemplate SelectDataTemplate(object item, BindableObject container)
            => this is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : this;
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            DataTemplate result = OnSelectTemplate(item, container);
            if (result is DataTemplateSelector)
                throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return result;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);

        public event EventHandler Tapped;

        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);

        public void SendTapped() => OnTapped();
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                if (ReferenceEquals(_view, value))
                    return;
                OnPropertyChanging();
                RemoveLogicalChild(_view);
                _view = value;
                AddLogicalChild(value);
                OnPropertyChanged();
            }
        }
    }

    // Keeps one element per item of an ItemsSource, made from the template, with the item as BindingContext.
    internal sealed class ItemsRealizer
    {
        readonly Element _owner;
        readonly Func<object, DataTemplate, Element> _create;
        readonly List<(object Item, Element Element, DataTemplate Template)> _realized = new List<(object, Element, DataTemplate)>();
        INotifyCollectionChanged _observed;

        public ItemsRealizer(Element owner, Func<object, DataTemplate, Element> create)
        {
            _owner = owner;
            _create = create;
        }

        public event EventHandler Changed;

        public IReadOnlyList<object> Items => _realized.Select(r => r.Item).ToList();
        public IReadOnlyList<Element> Elements => _realized.Select(r => r.Element).ToList();

        public void Observe(IEnumerable source)
        {
            if (_observed != null)
                _observed.CollectionChanged -= OnCollectionChanged;
            _observed = source as INotifyCollectionChanged;
            if (_observed != null)
                _observed.CollectionChanged += OnCollectionChanged;
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (UIDispatcher.IsMainThread)
                Changed?.Invoke(this, EventArgs.Empty);
            else
                UIDispatcher.Post(() => Changed?.Invoke(this, EventArgs.Empty));
        }

        public void Refresh(IEnumerable source, DataTemplate template)
        {
            List<object> items = source?.Cast<object>().ToList() ?? new List<object>();
            var old = new List<(object Item, Element Element, DataTemplate Template)>(_realized);
            _realized.Clear();
            foreach (object item in items)
            {
                DataTemplate chosen = template?.SelectDataTemplate(item, _owner);
                int reuse = old.FindIndex(r => ReferenceEquals(r.Item, item) && ReferenceEquals(r.Template, chosen));
                if (reuse >= 0)
                {
                    _realized.Add(old[reuse]);
                    old.RemoveAt(reuse);
                    continue;
                }
                Element element = _create(item, chosen);
                element.BindingContext = item;
                _realized.Add((item, element, chosen));
            }
            foreach (var gone in old)
                _owner.RemoveLogicalChildInternal(gone.Element);
            foreach (var kept in _realized)
                _owner.AddLogicalChildInternal(kept.Element);
        }

        public static View MakeView(object item, DataTemplate template)
        {
            object content = template?.CreateContent();
            if (content is View view)
                return view;
            if (content is ViewCell cell && cell.View != null)
                return cell.View;
            return new Label { Text = item?.ToString() };
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public enum ListViewSelectionMode
    {
        None,
        Single,
    }

    public abstract class ItemsView<TVisual> : View, IItemsHost where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).RefreshItems());

        internal readonly ItemsRealizer Realizer;

        internal ItemsView()
        {
            Realizer = new ItemsRealizer(this, (item, template) => CreateItemElement(item, template));
            Realizer.Changed += (s, e) => RefreshItems();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public event EventHandler ItemElementsChanged;

        IReadOnlyList<object> IItemsHost.Items => Realizer.Items;
        IReadOnlyList<Element> IItemsHost.ItemElements => Realizer.Elements;
        void IItemsHost.Pick(int index) => OnPick(index);

        internal abstract Element CreateItemElement(object item, DataTemplate template);
        internal abstract void OnPick(int index);

        void OnItemsSourceChanged(IEnumerable source)
        {
            Realizer.Observe(source);
            RefreshItems();
        }

        void RefreshItems()
        {
            Realizer.Refresh(ItemsSource, ItemTemplate);
            ItemElementsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Unlike the Xamarin.Forms ListView, this stub has no IsGroupingEnabled,
    /// IsPullToRefreshEnabled, RowHeight, Header or Footer.
    /// </summary>
    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }

        internal override Element CreateItemElement(object item, DataTemplate template)
        {
            object content = template?.CreateContent();
            if (content is Cell cell)
                return cell;
            if (content is View view)
                return new ViewCell { View = view };
            // With no template, Xamarin.Forms makes a TextCell showing item.ToString(). This stub
            // makes a ViewCell holding a Label with that text instead, so code that looks for
            // TextCell rows finds none.
            return new ViewCell { View = new Label { Text = item?.ToString() } };
        }

        void OnSelectedItemChanged(object item)
        {
            int index = Realizer.Items.ToList().IndexOf(item);
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
        }

        // A tap on row index: selection (if enabled), the cell's Tapped, then ItemTapped.
        public void NotifyRowTapped(int index, Cell cell = null)
        {
            IReadOnlyList<object> items = Realizer.Items;
            if (index < 0 || index >= items.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            object item = items[index];
            cell = cell ?? (Cell)Realizer.Elements[index];
            if (!IsEnabled || !cell.IsEnabled)
                return;
            if (SelectionMode != ListViewSelectionMode.None)
                SetValue(SelectedItemProperty, item);
            cell.SendTapped();
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }

        internal override void OnPick(int index) => NotifyRowTapped(index);
    }

    public interface IItemsLayout
    {
    }

    /// <summary>
    /// Xamarin.Forms' ItemsLayout also carries SnapPointsType and SnapPointsAlignment; this stub
    /// keeps only Orientation.
    /// </summary>
    public abstract class ItemsLayout : BindableObject, IItemsLayout
    {
        protected ItemsLayout(ItemsLayoutOrientation orientation)
        {
            Orientation = orientation;
        }

        public ItemsLayoutOrientation Orientation { get; }
    }

    /// <summary>
    /// The Xamarin.Forms LinearItemsLayout also has an ItemSpacing property, which this stub lacks.
    /// </summary>
    public class LinearItemsLayout : ItemsLayout
    {
        public static readonly IItemsLayout Vertical = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        public static readonly IItemsLayout Horizontal = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);

        public LinearItemsLayout(ItemsLayoutOrientation orientation) : base(orientation)
        {
        }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IReadOnlyList<object> previousSelection, IReadOnlyList<object> currentSelection)
        {
            PreviousSelection = previousSelection;
            CurrentSelection = currentSelection;
        }

        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }

    /// <summary>
    /// Xamarin.Forms' ItemsView also has EmptyView, RemainingItemsThreshold, ScrollTo and a
    /// Scrolled event; none of them exist in this stub.
    /// </summary>
    public abstract class ItemsView : View, IItemsHost
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).OnItemsSourceChanged((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).RefreshItems());
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);
        public static readonly BindableProperty ItemsUpdatingScrollModeProperty = BindableProperty.Create(nameof(ItemsUpdatingScrollMode), typeof(ItemsUpdatingScrollMode), typeof(ItemsView), ItemsUpdatingScrollMode.KeepItemsInView);

        internal readonly ItemsRealizer Realizer;

        internal ItemsView()
        {
            Realizer = new ItemsRealizer(this, (item, template) => ItemsRealizer.MakeView(item, template));
            Realizer.Changed += (s, e) => RefreshItems();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ItemsUpdatingScrollMode ItemsUpdatingScrollMode { get => (ItemsUpdatingScrollMode)GetValue(ItemsUpdatingScrollModeProperty); set => SetValue(ItemsUpdatingScrollModeProperty, value); }

        public event EventHandler ItemElementsChanged;

        IReadOnlyList<object> IItemsHost.Items => Realizer.Items;
        IReadOnlyList<Element> IItemsHost.ItemElements => Realizer.Elements;
        void IItemsHost.Pick(int index) => OnPick(index);

        internal virtual void OnPick(int index)
        {
        }

        void OnItemsSourceChanged(IEnumerable source)
        {
            Realizer.Observe(source);
            RefreshItems();
        }

        void RefreshItems()
        {
            Realizer.Refresh(ItemsSource, ItemTemplate);
            ItemElementsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SelectableItemsView : ItemsView
    {
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectableItemsView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SelectableItemsView)b).OnSelectedItemChanged(o, n));
        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SelectableItemsView), null);

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ICommand SelectionChangedCommand { get => (ICommand)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }

        void OnSelectedItemChanged(object oldItem, object newItem)
        {
            var previous = oldItem == null ? new List<object>() : new List<object> { oldItem };
            var current = newItem == null ? new List<object>() : new List<object> { newItem };
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(previous, current));
            // Xamarin.Forms passes SelectionChangedCommandParameter to CanExecute and Execute.
            // This stub has no such property and always passes null.
            ICommand command = SelectionChangedCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        internal override void OnPick(int index)
        {
            IReadOnlyList<object> items = Realizer.Items;
            if (index < 0 || index >= items.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            if (SelectionMode != SelectionMode.None && IsEnabled)
                SelectedItem = items[index];
        }
    }

    public class StructuredItemsView : SelectableItemsView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => ((StructuredItemsView)b).RefreshHeader());
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => ((StructuredItemsView)b).RefreshHeader());
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => ((StructuredItemsView)b).RefreshFooter());
        public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => ((StructuredItemsView)b).RefreshFooter());
        public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(IItemsLayout), typeof(StructuredItemsView), LinearItemsLayout.Vertical);

        Element _headerElement;
        Element _footerElement;

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }

        void RefreshHeader() => _headerElement = Realize(_headerElement, Header, HeaderTemplate);
        void RefreshFooter() => _footerElement = Realize(_footerElement, Footer, FooterTemplate);

        // The header or footer: a view as is, else the template's content for the value.
        Element Realize(Element old, object value, DataTemplate template)
        {
            RemoveLogicalChild(old);
            Element element = value as View;
            if (element == null && template != null && value != null)
            {
                element = ItemsRealizer.MakeView(value, template.SelectDataTemplate(value, this));
                element.BindingContext = value;
            }
            else if (element == null && value is string text)
            {
                element = new Label { Text = text };
            }
            AddLogicalChild(element);
            return element;
        }
    }

    /// <summary>
    /// Empty here, while the Xamarin.Forms class adds IsGrouped and group header and footer
    /// templates. Grouped data therefore shows as a flat list of its top-level items, since only
    /// ItemsSource is enumerated.
    /// </summary>
    public class GroupableItemsView : StructuredItemsView
    {
    }

    public class CollectionView : GroupableItemsView
    {
    }
}

namespace Xamarin.Forms.Internals
{
    // What the screen stand-in needs from any list-like view: the items, the element made for each, and a tap on one.
    public interface IItemsHost
    {
        IReadOnlyList<object> Items { get; }
        IReadOnlyList<Element> ItemElements { get; }
        void Pick(int index);
    }
}
