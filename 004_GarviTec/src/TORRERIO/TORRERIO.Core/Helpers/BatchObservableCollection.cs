/*
 * An ObservableCollection that can append many items while raising a single Add notification for
 * the whole batch instead of one per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class BatchObservableCollection<T> : ObservableCollection<T>
{
    private bool _suppressNotification = false;

    protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (!this._suppressNotification)
        {
            base.OnCollectionChanged(e);
        }
    }

    /// <summary>
    /// A null argument throws, and an empty one returns without any event. startIndex is the count
    /// before adding, so adding 2 items to 3 existing ones reports 2 new items at index 3.
    /// </summary>
    public void AddRange(IEnumerable<T> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(nameof(list));
        }

        // A non-list sequence is copied once, so Any and the loop do not enumerate it twice.
        IList<T> itemList = list as IList<T> ?? new List<T>(list);
        if (!itemList.Any())
        {
            return;
        }

        // Items.Add writes to the inner list, and the flag blocks any change notification until
        // the single range event below is raised.
        this._suppressNotification = true;

        int startIndex = this.Count;
        foreach (T item in itemList)
        {
            this.Items.Add(item);
        }

        this._suppressNotification = false;

        // Create and fire the NotifyCollectionChangedEventArgs manually
        // This informs bound UI (ListView/SfListView) that a range was added.
        var args = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
            System.Collections.Specialized.NotifyCollectionChangedAction.Add,
            new List<T>(itemList),
            startIndex);
        this.OnCollectionChanged(args);
    }
}
