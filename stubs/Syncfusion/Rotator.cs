// Stand-in for Syncfusion Xamarin controls (not served here): SfRotator (shows the item at SelectedIndex, made from ItemTemplate).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfRotator.XForms
{
    /// <summary>
    /// Keeps just the item at SelectedIndex as one logical child, rebuilt from ItemTemplate when
    /// the index, the template or an observable source changes; in this stub nothing swipes,
    /// auto-plays or draws navigation dots as Syncfusion's rotator does.
    /// </summary>
    public enum DotsPlacement { Default, OutSide, None }

    // Its one logical child is the view of the selected item (BindingContext = item); the screen moves it by setting SelectedIndex.
    public class SfRotator : View
    {
        public static readonly BindableProperty ItemsSourceProperty = Bindable.Property<SfRotator>(nameof(ItemsSource), typeof(IEnumerable), null, (r, o, n) => r.OnItemsSourceChanged(o as INotifyCollectionChanged));
        public static readonly BindableProperty ItemTemplateProperty = Bindable.Property<SfRotator>(nameof(ItemTemplate), typeof(DataTemplate), null, (r, o, n) => r.ShowSelected());
        public static readonly BindableProperty SelectedIndexProperty = Bindable.Property<SfRotator>(nameof(SelectedIndex), typeof(int), 0, (r, o, n) => r.ShowSelected(), BindingMode.TwoWay);
        /// <summary>
        /// DotPlacement and EnableLooping are only stored in this stub; no code here reads them to
        /// place dots or to wrap from the last item to the first.
        /// </summary>
        public static readonly BindableProperty DotPlacementProperty = Bindable.Property<SfRotator>(nameof(DotPlacement), typeof(DotsPlacement), DotsPlacement.Default);
        public static readonly BindableProperty EnableLoopingProperty = Bindable.Property<SfRotator>(nameof(EnableLooping), typeof(bool), true);

        View _shown;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public DotsPlacement DotPlacement { get => (DotsPlacement)GetValue(DotPlacementProperty); set => SetValue(DotPlacementProperty, value); }
        public bool EnableLooping { get => (bool)GetValue(EnableLoopingProperty); set => SetValue(EnableLoopingProperty, value); }

        void OnItemsSourceChanged(INotifyCollectionChanged oldSource)
        {
            if (oldSource != null)
                oldSource.CollectionChanged -= OnItemsChanged;
            if (ItemsSource is INotifyCollectionChanged newSource)
                newSource.CollectionChanged += OnItemsChanged;
            ShowSelected();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowSelected();

        void ShowSelected()
        {
            List<object> items = SfTemplates.List(ItemsSource);
            RemoveLogicalChild(_shown);
            _shown = null;
            if (SelectedIndex < 0 || SelectedIndex >= items.Count)
                return;
            object item = items[SelectedIndex];
            _shown = SfTemplates.Create(ItemTemplate, item, this) ?? new Label { Text = item?.ToString() };
            _shown.BindingContext = item;
            AddLogicalChild(_shown);
        }
    }
}
