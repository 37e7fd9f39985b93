/*
 * Keeps a second ObservableCollection sorted by a key selector and in step with a source
 * collection. Adds are inserted at their sorted position, removes are mirrored, and replace, move
 * or reset rebuild the sorted copy from the source. After each source change it raises
 * PropertyChanged for SortedCollection. UpdateSourceCollection moves the subscription to a new
 * source and rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

public class SortedObservableCollectionHelper<T> : INotifyPropertyChanged
{
    private ObservableCollection<T> sourceCollection;
    private readonly ObservableCollection<T> sortedCollection;
    private readonly Func<T, object> keySelector;
    private readonly bool ascending;

    public SortedObservableCollectionHelper(ObservableCollection<T> source, Func<T, object> selector, bool ascend = true)
    {
        // A null source becomes an empty collection, so the sorted copy always has a source to
        // follow.
        this.sourceCollection = source ?? new ObservableCollection<T>();
        this.keySelector = selector ?? throw new ArgumentNullException(nameof(this.keySelector));
        this.ascending = ascend;

        if (this.sourceCollection != null)
        {
            // The initial copy is sorted with LINQ ordering, which keeps items with equal keys in
            // source order.
            this.sortedCollection = new ObservableCollection<T>(ascending ? this.sourceCollection.OrderBy(this.keySelector) : this.sourceCollection.OrderByDescending(this.keySelector));
            this.sourceCollection.CollectionChanged += this.SourceCollectionChanged;
        }
        else
        {
            this.sortedCollection = new ObservableCollection<T>();
        }
    }

    public ObservableCollection<T> SortedCollection => this.sortedCollection;

    /// <summary>
    /// Each source change is mapped onto the sorted copy, then a PropertyChanged for
    /// SortedCollection is raised whatever the action.
    /// </summary>
    private void SourceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                foreach (T item in e.NewItems)
                {
                    this.AddItemInSortOrder(item);
                }
                break;

            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                foreach (T item in e.OldItems)
                {
                    // Remove deletes the first item in the sorted copy that equals the removed
                    // item.
                    this.sortedCollection.Remove(item);
                }
                break;

            // Replace and Move are handled by a full rebuild from the source.
            case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
            case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                // Simplest is to rebuild when moved or item replaced
                this.ReSortCollection();
                break;

            case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                this.sortedCollection.Clear();
                foreach (T item in this.ascending ? this.sourceCollection.OrderBy(this.keySelector) : this.sourceCollection.OrderByDescending(this.keySelector))
                {
                    this.sortedCollection.Add(item);
                }
                break;
        }

        this.OnPropertyChanged(nameof(this.SortedCollection));
    }

    /// <summary>
    /// The index is the count of leading items that should stay before the new one. Keys are
    /// compared with Comparer.Default, so they must be comparable with each other. Ascending keys
    /// [1, 3, 3, 5] with a new 3 give index 3, placing it after the equal keys; descending keys [5,
    /// 3, 1] with a new 3 give index 2.
    /// </summary>
    private void AddItemInSortOrder(T item)
    {
        int index = 0;
        if (this.ascending)
        {
            index = this.sortedCollection.TakeWhile(existingItem => Comparer.Default.Compare(this.keySelector(existingItem), this.keySelector(item)) <= 0).Count();
        }
        else
        {
            index = this.sortedCollection.TakeWhile(existingItem => Comparer.Default.Compare(this.keySelector(existingItem), this.keySelector(item)) >= 0).Count();
        }

        this.sortedCollection.Insert(index, item);
    }

    /// <summary>
    /// Clears and re-adds every item in key order, which raises a reset followed by one Add event
    /// per item on the sorted copy.
    /// </summary>
    private void ReSortCollection()
    {
        List<T> sorted = this.ascending ? this.sourceCollection.OrderBy(this.keySelector).ToList() : this.sourceCollection.OrderByDescending(this.keySelector).ToList();
        this.sortedCollection.Clear();
        foreach (T item in sorted)
        {
            this.sortedCollection.Add(item);
        }
    }

    /// <summary>
    /// Allows explicitly updating the underlying source collection if the reference changes (e.g., new data set).
    /// This is a less common scenario but can be handled.
    /// </summary>
    /// <param name="newSourceCollection">The new source collection.</param>
    public void UpdateSourceCollection(ObservableCollection<T> newSourceCollection)
    {
        // Passing the current source again does nothing.
        if (ReferenceEquals(this.sourceCollection, newSourceCollection))
        {
            return;
        }

        if (this.sourceCollection != null)
        {
            this.sourceCollection.CollectionChanged -= this.SourceCollectionChanged; // Detach from old source
        }

        this.sourceCollection = newSourceCollection;
        // Items from the old source are cleared even when the new source is null, which leaves the
        // sorted copy empty.
        this.sortedCollection.Clear(); // Clear stale sorted items

        if (this.sourceCollection != null)
        {
            this.sourceCollection.CollectionChanged += this.SourceCollectionChanged; // Attach to new source
            this.RebuildSortedCollection();
        }
        // If newSourceCollection is null, sortedCollection will just be empty.
    }

    /// <summary>
    /// Same rebuild as ReSortCollection, plus a PropertyChanged for SortedCollection.
    /// </summary>
    private void RebuildSortedCollection()
    {
        List<T> sorted = this.ascending ? this.sourceCollection.OrderBy(this.keySelector).ToList() : this.sourceCollection.OrderByDescending(this.keySelector).ToList();
        this.sortedCollection.Clear();
        foreach (T item in sorted)
        {
            this.sortedCollection.Add(item);
        }

        this.OnPropertyChanged(nameof(this.SortedCollection));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
