/*
 * Keeps an observable sorted list of models together with a data store and a unique Id. It also
 * keeps each model's ModelCollection back reference pointing at the collection that holds it. Its
 * own CollectionChanged handler sets that reference on added and replacing items and clears it on
 * removed and replaced ones.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using Data.Models;
using Utils.Collections;
using Utils.Streams;
using Data.Memory;

namespace Data.Store
{
    public partial class ModelCollection<T> : ObservableSortedList<T>, IModelCollection
        where T : Model
    {
        /// <summary>
        /// The collection keeps the comparer's order; without a comparer, the order of adding.
        /// </summary>
        public ModelCollection(DataStore dataStore, IComparer<T> comparer)
            : base(comparer)
        {
            DataStore = dataStore;
            // A fresh Guid for each instance, so two collections sharing a data store still have
            // different Ids.
            Id = Guid.NewGuid();
            // Subscribing in the constructor keeps the back references correct for every change
            // made after construction.
            CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (T item in e.NewItems)
						if (item != null)
							item.ModelCollection = this;
					break;
				case NotifyCollectionChangedAction.Remove:
					// An item is detached only if it still points here, so one already moved into
					// another collection keeps that reference.
					foreach (T item in e.OldItems)
						if (item != null && item.ModelCollection == this)
							item.ModelCollection = null;
					break;
				case NotifyCollectionChangedAction.Replace:
					// New items are attached before old ones are detached.
					foreach (T item in e.NewItems)
						if (item != null)
							item.ModelCollection = this;
					foreach (T item in e.OldItems)
						if (item != null && item.ModelCollection == this)
							item.ModelCollection = null;
					break;
			}
		}

        void IModelCollection.AddRange(IEnumerable items)
        {
            // Every element must be a T; Cast throws InvalidCastException on any element that is
            // not.
            AddRange(items.Cast<T>());
        }

        public Type ModelType { get { return typeof(T); } }
        public Guid Id { get; private set; }

        public DataStore DataStore { get; private set; }

        public override void Insert(int index, T item)
        {
            base.Insert(index, item);
        }

        IList IModelCollection.CloneShallow()
        {
            return CloneShallow();
        }

        public override string ToString()
        {
            // For example, three items of a model type named Note give "Models<Note> (3 items)",
            // and a single one gives "1 item".
            return string.Format("Models<{0}> ({1} {2})", ModelType.Name, Count, Count == 1 ? "item" : "items");
        }

        public string __repr__()
        {
            return ToString();
        }

        #region IEnumerable Members

        private IEnumerator<Model> GetEnumerator()
        {
            return Items.Cast<Model>().GetEnumerator();
        }

        #endregion
    }
}
