/*
 * Holds one or more Model records as a single field of an owning Model, reusing ModelCollection
 * with no data store and no comparer. Searching, filtering and linking walk every record and each
 * of its fields, and search matches are tagged with the record's position. When records are added,
 * their fields are linked to the owner's data store and watched, so a HasWatchListMatch change on
 * any of them is raised again by this field. Equality ignores order and compares the records as a
 * multiset, while CompareTo looks only at how many records each side holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections;
using System.Linq;
using Data.Store;
using Data.Memory;
using Data.Models;
using Utils.Search;

namespace Data.Fields
{
	/// <summary>
	/// This will be used when we need to have 1..* fields of some specified type.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class MultiModelField<T> : ModelCollection<T>, IMultiModelField, IField, IDisposable, INotifyPropertyChanged, IComparable, IEquatable<MultiModelField<T>>
        where T : Model
	{
        /// <summary>
        /// The collection's own DataStore is null; linking uses the store of the owner's
        /// collection, so Owner must be set for added records to be linked.
        /// </summary>
        public MultiModelField(Model owner)
            : base(null, null)
        {
            Owner = owner;
        }

		/// <summary>
		/// Yields the fields of every record in turn; the records themselves are not yielded.
		/// </summary>
		public IEnumerable<KeyValuePair<string, IField>> GetInnerFields(bool isRecursive)
		{
			foreach (var subModel in Items)
			{
                foreach (var subField in subModel.GetFields(isRecursive))
				{
					yield return subField;
				}
			}
		}

        public Model Owner { get; internal set; }

        /// <summary>
        /// True as soon as one record's Filter accepts the text; an empty collection gives false.
        /// </summary>
        public bool Contains(string value)
		{
            for (var i = 0; i < Count; i++)
            {
                var item = this[i];
                if (item != null && item.Filter(value))
                    return true;
            }

			return false;
		}

        public IEnumerable<SearchMatch> WatchListSearch(SearchTerm term)
        {
            // A null term, or a search string that is empty or whitespace, yields nothing.
            if (term != null && !string.IsNullOrWhiteSpace(term.SearchString))
            {
                for (var i = 0; i < Count; i++)
                {
                    var item = this[i];
                    if (item == null)
                    {
                        continue;
                    }

                    var searchResults = item.WatchListSearch(term);
					if (searchResults == null) continue;

					// The results are credited to the owning model rather than to the record.
					searchResults.Item = Owner;

                    foreach (var match in searchResults.Matches)
                    {
                        // The record's position in this collection, which replaces any index the
                        // record's own search set.
                        match.MultiFieldIndex = i;
                        yield return match;
                    }
                }
            }
        }

        public IEnumerable<SearchMatch> Search(SearchTerm value)
        {
            if (value != null && !string.IsNullOrWhiteSpace(value.SearchString))
            {
                for (var i = 0; i < Count; i++)
                {
                    var item = this[i] as T;
                    if (item == null)
                        continue;

                    var searchResults = item.Search(value);
                    // Records with no result or no matches are skipped.
                    if (searchResults == null || searchResults.Matches == null)
                        continue;

                    foreach (var match in searchResults.Matches)
                    {
                        match.MultiFieldIndex = i;
                        yield return match;
                    }
                }
            }
        }

        public bool HasContent
        {
            get { return Count > 0; }
        }

        public bool HasWatchListMatch
        {
            // Worked out on each read from the records' fields, and the setter ignores
            // assignments, so the flag can only be raised by marking those fields.
            get { return Items.Any(item => item.GetFields().Any(f => f.Value.HasWatchListMatch)); }
            set { }
        }

        public void LinkValue(DataStore dataStore)
        {
            foreach (var item in Items)
            {
                if (item != null)
                {
                    foreach (var field in item.GetFields())
                    {
                        field.Value.LinkValue(dataStore);
                    }
                }
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base handler runs first; only Add actions are handled here, with records linked
            // before their fields are subscribed.
            base.OnCollectionChanged(e);

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The owner's collection is needed to reach a data store; without it, records are
                // subscribed but not linked.
                if (Owner != null && Owner.ModelCollection != null)
                {
                    foreach (Model item in e.NewItems)
                    {
                        if (item != null)
                        {
                            foreach (var field in item.GetFields())
                            {
                                field.Value.LinkValue(Owner.ModelCollection.DataStore);
                            }
                        }
                    }
                }
                
                foreach (Model item in e.NewItems)
                {
                    if (item != null)
                    {
                        foreach (var field in item.GetFields())
                        {
                            field.Value.PropertyChanged += OnModelsPropertyChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The records, with any records of the same type held inside them.
        /// </summary>
        public IEnumerable<T> GetValues(bool isRecursive)
        {
            return GetValues<T>(isRecursive);
        }

        public IEnumerable<TV> GetValues<TV>(bool isRecursive = true)
		{
			// Starts with the records that are themselves TV, then adds TV values from each
			// record's fields; the whole list is built at once, not lazily.
			var values = new List<TV>(this.OfType<TV>());
            values.AddRange(Items.SelectMany(model => model.GetFieldValuesOfType<TV>(isRecursive)));
		    return values;
		}

			public Type Type { get { return ModelType; } }

        public bool IgnoreCompare { get; set; }

		public bool Equals(MultiModelField<T> other)
		{
			if (Count != other.Count)
			{
				return false;
			}

            // Counts how often each record occurs here, using T's Equals and GetHashCode. For
            // example, [a, a, b] gives a:2 and b:1; comparing it with [a, b, b] takes one a, then
            // the b, and the second b is not found, so the result is false.
            var items = new Dictionary<T, int>();
            foreach (var item in Items)
            {
                var typedItem = (T)item;
                if (items.ContainsKey(typedItem))
                {
                    items[typedItem] += 1;
                }
                else
                {
                    items[typedItem] = 1;
                }
            }

            foreach (var item in other.Items)
            {
                var typedItem = (T)item;
                if (!items.ContainsKey(typedItem))
                    return false;
                if (items[typedItem] == 1)
                {
                    items.Remove(typedItem);
                }
                else
                {
                    items[typedItem] -= 1;
                }
            }

            // Counts are equal and every record of the other side matched one entry, so both hold
            // the same records with the same repeats.
            return true;
        }

		public override bool Equals(object obj)
		{
			var other = obj as MultiModelField<T>;
            if (other is null)
                return false;

            return ReferenceEquals(other, this) || Equals(other);
		}

		public override int GetHashCode()
		{
			var hashCode = 0;
			
			// Order of elements does not affect hashcode, this is also consistent with equals semantics
			// Repeated elements can affect hashcode value
            foreach (var item in Items)
            {
                var typedItem = (T)item;
                
                // unchecked lets the sum wrap on overflow instead of throwing.
                hashCode = unchecked(hashCode + typedItem.GetHashCode());
            }
			
			return hashCode;
		}

        public void Dispose()
        {
            // Every field is unsubscribed before any record is disposed.
            foreach (var item in this)
            {
                foreach (var field in item.GetFields())
                {
                    field.Value.PropertyChanged -= OnModelsPropertyChanged;
                }
            }
            
            foreach (var item in this)
            {
                if (item != null)
                    item.Dispose();
            }
        }

	    private void OnModelsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		    // Only watch list changes are passed on; other field changes are ignored.
		    if (e.PropertyName == "HasWatchListMatch")
		        OnPropertyChanged("HasWatchListMatch");
		}

		public override string ToString()
		{
            // Joins each record's text with ", ", giving an empty string when there are no
            // records.
            return string.Join(", ", this.Select<T, string>(x => string.Format("{0}", x)).ToArray());
		}

		public int CompareTo(object obj)
		{
			var other = obj as IMultiModelField;
			
			if (other == null)
			{
				return 1;
			}
			
			// Only the counts are compared: 2 records against 3 gives -1, and equal counts give 0
			// whatever the records hold.
			if (Count == other.Count)
			{
				return 0;
			}
			
			return Count < other.Count ? -1 : 1;
		}

        /// <summary>
        /// The collection itself, seen as Model records.
        /// </summary>
        public IEnumerable<Model> Items { get { return this; } }
        
        Model IMultiModelField.this[int index] { get { return this[index]; } }
        int IMultiModelField.Count { get { return Count; } }
    }
}
