/*
 * Watches a parent ObservableCollection and, whenever items are added to it, calls each registered
 * delegate with every new parent and the child collection paired with that delegate by list
 * position. Only Add notifications are acted on; removes, replaces, moves and resets are ignored.
 * The subscription lasts until Dispose is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
namespace GarviTec.Helper
{
public class CollectionSynchronizer<TParent,TChild>
{
        private readonly ObservableCollection<TParent> _parentCollection;
		/// <summary>
		/// Indexed in step with _childchangeDelegates, so delegate i receives child collection i.
		/// </summary>
		private readonly List<ObservableCollection<TChild>> _childCollections;
        private readonly List<Action<TParent,ICollection<TChild>>> _childchangeDelegates;

		/// <summary>
		/// Needs at least as many child collections as delegates, or an add raises
		/// ArgumentOutOfRangeException while dispatching.
		/// </summary>
		public CollectionSynchronizer(ObservableCollection<TParent> parentCollection,
									  List<ObservableCollection<TChild>> childCollections,
									  List<Action<TParent, ICollection<TChild>>> childchangeDelegates)
           
        {
            if (parentCollection == null)
                throw new ArgumentNullException("parentCollection");
 
            if (childCollections == null)
                throw new ArgumentNullException("childCollections");
            
			if (childchangeDelegates == null)
                throw new ArgumentNullException("childchangeDelegates");
 
            _parentCollection = parentCollection;      
            _childCollections = childCollections;
            _childchangeDelegates = childchangeDelegates;

            _parentCollection.CollectionChanged += 
                new NotifyCollectionChangedEventHandler(ParentCollection_CollectionChanged);
        }

        /// <summary>
        /// Single-pair form. An action over IEnumerable&lt;TChild&gt; fits the
        /// ICollection&lt;TChild&gt; delegate list because Action's parameters are contravariant. A
        /// null childCollection is not rejected and reaches the delegate as null.
        /// </summary>
        public CollectionSynchronizer(ObservableCollection<TParent> parentCollection,
                                  ObservableCollection<TChild> childCollection, 
                                  Action<TParent, IEnumerable<TChild>> childchangeDelegate)
        {
            if (parentCollection == null)
                throw new ArgumentNullException("parentCollection");

            var childCollections = new List<ObservableCollection<TChild>>() {childCollection};
            if (childCollections == null)
                throw new ArgumentNullException("childCollection");
            _childCollections = childCollections;
            
            var childchangeDelegates = new List<Action<TParent, ICollection<TChild>>>()
                                           {
                                               childchangeDelegate
                                           };
            if (childchangeDelegates == null)
                throw new ArgumentNullException("childchangeDelegate");
            _childchangeDelegates = childchangeDelegates;
 
            _parentCollection = parentCollection;      

            _parentCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(ParentCollection_CollectionChanged);
        }
		/// <summary>
		/// Detaches from the parent's CollectionChanged; after this, adds no longer reach the
		/// delegates.
		/// </summary>
		public void Dispose()
		{
			_parentCollection.CollectionChanged -= ParentCollection_CollectionChanged;
		}
	 
        private void ParentCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Example: adding two parents with three delegates makes six calls, handled
                    // parent by parent with the delegates in list order.
                    foreach (TParent parent in e.NewItems)
                    {
                        foreach (var childchangeDelegate in _childchangeDelegates)
						{
							// IndexOf finds the first equal delegate, so a delegate listed twice
							// gets the first one's child collection both times.
							childchangeDelegate(parent,_childCollections[_childchangeDelegates.IndexOf(childchangeDelegate)]);
						}
                    }
                    break;
            }
        }
}
    
}
