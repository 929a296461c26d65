/*
 * Holds a list of values, each paired with an optional source memory range, and serves as a
 * multi-valued field of a model. Adding or removing items through the observable list claims or
 * releases their source ranges and hooks or unhooks item change handlers, and every list or item
 * change is reported to the owning model through OnFieldChanged. Equality compares the values as
 * multisets, ignoring order and sources. Searches run each item through the Field<T> helpers, and
 * matches are tagged with the item's index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Data.Memory;
using Data.Models;
using Data.Store;
using Utils.Collections;
using Utils.Search;

namespace Data.Fields
{
	public class MultiField<T> : ObservableList<SourceValuePair<T>>, IMultiField, IField, IDisposable, INotifyPropertyChanged, IComparable, IEquatable<MultiField<T>>
	{
		public MultiField(Model owner)
		{
			Owner = owner;
			// Subscribing in the constructor means every item the list later receives gets its
			// source ownership and change handler set up.
			CollectionChanged += OnCollectionChanged;
		}

		public void LinkValue(DataStore dataStore)
		{
			foreach (var data in Values)
			{
				// Each stored value is passed to FieldDataLinker.Link with the given store, in
				// list order.
				FieldDataLinker.Link<T>(data, dataStore);
			}
		}

		public IEnumerable<TV> GetValues<TV>(bool isRecursive = true)
		{
			// TV must equal T exactly; a base type or interface of T yields nothing.
			if (Type == typeof (TV))
			{
				foreach (T value in Values)
				{
					// The cast goes through object because a generic T cannot be converted to TV
					// directly.
					yield return (TV) (Object) value;
				}
			}
		}
		public IEnumerable<KeyValuePair<string, IField>> GetInnerFields(bool isRecursive)
		{
			// Plain values carry no nested fields, so nothing is yielded.
			yield break;
		}

		public void Add(T value, MemoryRange source)
		{
			Add(new SourceValuePair<T>(value, source));
		}

		public new void Add(T value)
		{
			// The value is wrapped with a null source, so no range ownership is claimed on add.
			Add(new SourceValuePair<T>(value, null));
		}

		public new void AddRange(IEnumerable<T> values)
		{
			AddRange(values.Select(v => new SourceValuePair<T>(v)));
		}
		

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Each new item's source range, if any, is claimed by this field, and the
					// item's PropertyChanged is hooked so later edits reach the owning model.
					foreach (SourceValuePair<T> item in e.NewItems)
					{
						if (item.Source != null)
							item.Source.Owner = this;

						item.PropertyChanged += OnItemChange;
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (SourceValuePair<T> item in e.OldItems)
					{
						// Only ranges still owned by this field are released, so a range claimed
						// elsewhere keeps its owner.
						if (item.Source != null && item.Source.Owner == this)
							item.Source.Owner = null;

						item.PropertyChanged -= OnItemChange;
					}
					break;
			}
			
			// This runs for every action, including Replace, Move and Reset, which adjust no
			// ownership or handlers.
			if (Owner != null)
				Owner.OnFieldChanged(this);
		}
		protected void OnItemChange(object sender,  PropertyChangedEventArgs e)
		{
			// When a pair's source range is replaced, the new range gets this field's owning model
			// as its owner.
			if (e.PropertyName == "Source")
			{
				MemoryRange source = ((ISourceValuePair) sender).Source;
				if (source != null)
					source.Owner = Owner;
			}
			if (Owner != null)
				Owner.OnFieldChanged(this);
		}

		public override string ToString()
		{
			// Items 1 and 2 give "1, 2".
			return String.Join(", ", this.Select(x => x.ToString()).ToArray());
		}

		public override bool Equals(object obj)
		{
			var other = obj as MultiField<T>;

			if (other == null) return false;
			if (ReferenceEquals(other, this)) return true;

			return Equals(other);
		}

		/// <summary>
		/// Duplicate counts must match. For {a, a, b} against {a, b, b}: this side counts a:2, b:1;
		/// other's a lowers a to 1, its first b removes b, and its second b is not found, so the
		/// result is false.
		/// </summary>
		public bool Equals(MultiField<T> other)
		{
			if (Count != other.Count)
				return false;

			var thisValuesCount = new Dictionary<T, int>();
			// Nulls are counted separately because a Dictionary cannot hold a null key.
			var thisNullCount = 0;
			foreach (var v in Values)
			{
				if (v == null)
				{
					thisNullCount++;
					continue;
				}
				if (thisValuesCount.ContainsKey(v))
					thisValuesCount[v]++;
				else
					thisValuesCount[v] = 1;
			}

			foreach (var v in other.Values)
			{
				if (v == null)
				{
					if (thisNullCount == 0)
						return false;
					--thisNullCount;
					continue;
				}
				if (!thisValuesCount.ContainsKey(v))
					return false;
				
				// A key is removed when it reaches zero, so a surplus copy in other fails the
				// ContainsKey check.
				if (thisValuesCount[v] == 1)
					thisValuesCount.Remove(v);
				else
					--thisValuesCount[v];
			}

			// Because the counts were equal, matching every value of other leaves nothing
			// unmatched here.
			return true;
		}

		public override int GetHashCode()
		{
			// Sums the hashes of the values so order and source ranges do not matter, matching
			// Equals. Null items and null values are skipped.
			var hash = 0;
			foreach (var item in this)
				if (item != null && item.Value != null)
					hash = unchecked(hash + EqualityComparer<T>.Default.GetHashCode(item.Value));

			return hash;
		}

		public void Dispose()
		{
			// Each item is disposed, but the list itself is not cleared.
			foreach (var item in this)
				item.Dispose();
		}

		public Model Owner { get; set; }

		public IEnumerable<ISourceValuePair> Items
		{
			get { return this.Cast<ISourceValuePair>(); }
		}

		public IEnumerable<T> Values
		{
			get { return this.Select(pair => pair.Value); }
		}

		

		public bool Contains(string value)
		{
			var length = Count;
			for (int i = 0; i < length; i++)
			{
				var item = this[i];
				// The loop stops at the first matching item; this class only ever sets
				// HasWatchListMatch to true.
				if (Field<T>.Contains<T>(item, value))
				{
					HasWatchListMatch = true;
					return true;
				}
			}

			return false;
		}

		public bool Contains(SearchTerm value)
		{
			var length = Count;
			for (int i = 0; i < length; i++)
			{
				var item = this[i];
				if (Field<T>.Contains<T>(item, value))
				{
					HasWatchListMatch = true;
					return true;
				}
			}

			return false;
		}

		public IEnumerable<SearchMatch> WatchListSearch(SearchTerm term)
		{
			if (term != null && !String.IsNullOrWhiteSpace(term.SearchString))
				foreach (var match in Search(term))
				{
					HasWatchListMatch = true;
					yield return match;
				}
		}

		public IEnumerable<SearchMatch> Search(SearchTerm value)
		{
			if (value != null && !String.IsNullOrWhiteSpace(value.SearchString))
			{
				int index = 0;
				while (index < Count)
				{
					SourceValuePair<T> instance = this[index];
					var results = Field<T>.Search<T>(instance, value);
					// Only the first match per item is kept; it is stamped with the item's index
					// and this field so callers can locate it.
					SearchMatch match = results.FirstOrDefault();
					if (match != null)
					{
						match.MultiFieldIndex = index;
						match.Field = this;
						yield return match;
					}
					index++;
				}
			}
		}

		public Type Type
		{
			get { return typeof (T); }
		}

		public bool IgnoreCompare { get; set; }

		public bool HasContent
		{
			get { return Count > 0; }
		}

		public bool HasWatchListMatch { get; set; }

		public int CompareTo(object obj)
		{
			// Fields are ordered by their comma-joined string forms.
			return String.Compare(ToString(), obj.ToString());
		}
	}
}
