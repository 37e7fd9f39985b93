using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using GarviTec.ViewModels.Maps;
using Xamarin.Forms.Internals;

namespace TORRERIODesktop.Templates
{
    /// <summary>
    /// Keeps one marker of type <typeparamref name="TMarker"/> in the map's markers for each item of
    /// the view model's collection property named in the constructor, following that collection's changes.
    /// </summary>
    /// <typeparam name="TViewModel">The view model that holds the collection.</typeparam>
    /// <typeparam name="TModel">The items of the collection.</typeparam>
    /// <typeparam name="TMarker">The marker made for each item.</typeparam>
    [Preserve(AllMembers = true)]
    public class BindingMarkersTemplate<TViewModel, TModel, TMarker>
        where TViewModel : class, INotifyPropertyChanged
        where TMarker : MapMarkerBase, new()
    {
        private readonly string propertyName;
        private readonly ObservableCollection<MapMarkerBase> markers;
        private readonly Dictionary<TModel, TMarker> itemMarkers = new Dictionary<TModel, TMarker>();
        private TViewModel bindingContext;
        private ObservableCollection<TModel> items;

        public BindingMarkersTemplate(string propertyName, ObservableCollection<MapMarkerBase> markers)
        {
            this.propertyName = propertyName;
            this.markers = markers;
        }

        /// <summary>
        /// Gets or sets the view model whose collection the markers follow.
        /// </summary>
        public TViewModel BindingContext
        {
            get { return bindingContext; }
            set
            {
                if (bindingContext != null)
                    bindingContext.PropertyChanged -= BindingContext_PropertyChanged;
                bindingContext = value;
                if (bindingContext != null)
                    bindingContext.PropertyChanged += BindingContext_PropertyChanged;
                FollowItems();
            }
        }

        private void BindingContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == propertyName)
                FollowItems();
        }

        /// <summary>
        /// Replaces the markers with those of the view model's current collection.
        /// </summary>
        private void FollowItems()
        {
            if (items != null)
                items.CollectionChanged -= Items_CollectionChanged;
            foreach (var marker in itemMarkers.Values)
                markers.Remove(marker);
            itemMarkers.Clear();

            items = bindingContext?.GetType().GetProperty(propertyName)?.GetValue(bindingContext) as ObservableCollection<TModel>;
            if (items == null)
                return;
            items.CollectionChanged += Items_CollectionChanged;
            foreach (var item in items)
                AddMarker(item);
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                FollowItems();
                return;
            }

            if (e.OldItems != null)
            {
                foreach (TModel item in e.OldItems)
                {
                    if (item != null && itemMarkers.TryGetValue(item, out var marker))
                    {
                        markers.Remove(marker);
                        itemMarkers.Remove(item);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (TModel item in e.NewItems)
                    AddMarker(item);
            }
        }

        private void AddMarker(TModel item)
        {
            if (item == null || itemMarkers.ContainsKey(item))
                return;
            var marker = new TMarker { MarkerBaseType = item };
            itemMarkers.Add(item, marker);
            markers.Add(marker);
        }
    }
}
