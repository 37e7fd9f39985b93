// Stand-in for Syncfusion Xamarin controls (not served here): Syncfusion.DataSource (sorting and grouping of a source collection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Syncfusion.DataSource.Extensions;

namespace Syncfusion.DataSource
{
    /// <summary>
    /// Only Ascending exists here, so every other direction sorts in descending order. The
    /// Syncfusion enum names both directions.
    /// </summary>
    public enum ListSortDirection
    {
        Ascending,
    }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
        public Func<object, object> KeySelector { get; set; }

        internal object KeyOf(object item) => KeySelector != null ? KeySelector(item) : SfTemplates.Read(item, PropertyName);
    }

    // Sorts and groups what it is given; the items to show are DisplayItems (raises PropertyChanged "DisplayItems" when they change).
    public class DataSource : INotifyPropertyChanged
    {
        IEnumerable _source;
        List<object> _display = new List<object>();
        List<GroupResult> _groups = new List<GroupResult>();

        public DataSource()
        {
            SortDescriptors.CollectionChanged += (s, e) => Refresh();
            GroupDescriptors.CollectionChanged += (s, e) => Refresh();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();
        public IReadOnlyList<object> DisplayItems => _display;
        public IReadOnlyList<GroupResult> Groups => _groups;

        public IEnumerable Source
        {
            get => _source;
            set
            {
                if (ReferenceEquals(_source, value))
                    return;
                if (_source is INotifyCollectionChanged oldSource)
                    oldSource.CollectionChanged -= OnSourceChanged;
                _source = value;
                if (_source is INotifyCollectionChanged newSource)
                    newSource.CollectionChanged += OnSourceChanged;
                Refresh();
            }
        }

        void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        public void Refresh()
        {
            IEnumerable<object> items = SfTemplates.List(_source);
            IOrderedEnumerable<object> sorted = null;
            var comparer = Comparer<object>.Create(SfTemplates.Compare);
            foreach (SortDescriptor sort in SortDescriptors)
            {
                Func<object, object> key = item => SfTemplates.Read(item, sort.PropertyName);
                bool up = sort.Direction == ListSortDirection.Ascending;
                sorted = sorted == null
                    ? (up ? items.OrderBy(key, comparer) : items.OrderByDescending(key, comparer))
                    : (up ? sorted.ThenBy(key, comparer) : sorted.ThenByDescending(key, comparer));
            }
            List<object> list = (sorted ?? items).ToList();
            _groups = new List<GroupResult>();
            if (GroupDescriptors.Count > 0)
            {
                // Only the first GroupDescriptor is applied. Further descriptors still trigger a
                // refresh but add no nested levels, whereas the Syncfusion DataSource groups by
                // each descriptor in turn.
                GroupDescriptor group = GroupDescriptors[0];
                _groups = list.GroupBy(group.KeyOf).Select(g => new GroupResult(g.Key, g.ToList())).ToList();
                list = _groups.SelectMany(g => g.Records).ToList();
            }
            _display = list;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayItems)));
        }

    }
}

namespace Syncfusion.DataSource.Extensions
{
    public class GroupResult
    {
        internal GroupResult(object key, List<object> records)
        {
            Key = key;
            Records = records;
        }

        internal List<object> Records { get; }
        public object Key { get; }
        public IEnumerable Items => Records;
    }

    public static class DataSourceHelper
    {
        public static object GetGroupLastItem(GroupResult group) => group?.Records.LastOrDefault();

        // GroupResult.Items is not generic: `group.Items.ToList<T>()` as the app writes it.
        public static List<T> ToList<T>(this IEnumerable source) => source?.Cast<T>().ToList() ?? new List<T>();
    }
}
