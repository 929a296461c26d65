/*
 * Holds at most one nested model as a field of another model. Setting Value links every field of
 * the new model to the data store of the owner's model collection, when one is reachable;
 * LinkValue does the same with a given store. Search, filter, content and watch-list checks
 * forward to the nested model and give empty results or false when none is set. Equality, hashing,
 * disposal and ordering also forward to the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Data.Memory;
using Data.Models;
using Data.Store;
using Utils.Search;

namespace Data.Fields
{
	public class SingleModelField<T> : ISingleModelField, IField, IDisposable, INotifyPropertyChanged, IComparable, IEquatable<SingleModelField<T>> where T : Model
	{
		public SingleModelField(Model owner)
		{
			Owner = owner;
		}

		public void LinkValue(DataStore dataStore)
		{
			if (Value != null)
			{
				T value = Value;

				foreach (KeyValuePair<string, IField> field in value.GetFields())
				{
					// Each inner field links its own data against the store.
					field.Value.LinkValue(dataStore);
				}
			}
		}

		public IEnumerable<TV> GetValues<TV>(bool isRecursive = true)
		{
			if (Value == null)
				return new TV[] { };

			T value = Value;
			return value.GetFieldValuesOfType<TV>(isRecursive);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public IEnumerable<KeyValuePair<string, IField>> GetInnerFields(bool isRecursive)
		{
			if (Value != null)
			{
				foreach (var field in Value.GetFields(isRecursive))
				{
					yield return field;
				}
			}
		}

		public Model Owner { get; private set; }
		
		public bool Contains(string value)
		{
			if (_model == null)
				return false;

			// The result is true only when the model's Filter accepts the string.
			if (_model.Filter(value))
				return true;
			return false;
		}

		public IEnumerable<SearchMatch> WatchListSearch(SearchTerm term)
		{
			if (term != null && !String.IsNullOrWhiteSpace(term.SearchString) && _model != null)
			{
				SearchResult res = _model.WatchListSearch(term);
				// A null result or one with no matches yields nothing.
				if (res != null && res.Matches.Count != 0)
					foreach (var m in res.Matches)
						yield return m;
			}
		}
		public IEnumerable<SearchMatch> Search(SearchTerm value)
		{
			if (value != null && !String.IsNullOrWhiteSpace(value.SearchString) && _model != null)
			{
				SearchResult res = _model.Search(value);
				if (res != null)
					foreach (var m in res.Matches)
						yield return m;
			}
		}

		public bool HasContent
		{
			get { return _model != null && _model.HasContent; }
		}

		public bool HasWatchListMatch
		{
			get
			{
				if (_model != null)
				{
					// The value is recomputed from the model's fields on each read, and
					// assignments are ignored.
					return _model.GetFields().Any(field => field.Value.HasWatchListMatch);
				}
				return false;
			}
			set {}
		}

		private T _model;
		public T Value
		{
			get { return _model; }
			set
			{
				_model = value;

				// Linking needs an owner with a model collection; otherwise the model is stored
				// unlinked until LinkValue is called.
				if (value != null && Owner != null && Owner.ModelCollection != null)
				{
					var ds = Owner.ModelCollection.DataStore;
					foreach (var v in value.GetFields())
						v.Value.LinkValue(ds);
				}
				
			}
		}

		Model ISingleModelField.Value
		{
			get { return Value; }
		}

		public bool Equals(SingleModelField<T> other)
		{
			// The static Equals returns true when both models are null, and otherwise uses the
			// model's own Equals.
			return Equals(other.Value, Value);
		}
		public override bool Equals(object obj)
		{
			var other = obj as SingleModelField<T>;

			if (other == null) return false;
			if (ReferenceEquals(other, this)) return true;
			return Equals(other);
		}
		public override int GetHashCode()
		{
			// An empty field hashes to 0, and a set one hashes like its model, matching Equals.
			return _model == null ? 0 : _model.GetHashCode();
		}

		#region IDisposable
		public void Dispose()
		{
			// Disposing the field also disposes the nested model.
			if (_model != null)
				_model.Dispose();
		}
		#endregion

		public override string ToString()
		{
			// An empty field gives an empty string.
			return _model == null ? "" : _model.ToString();
		}

		#region __repr__
		public string __repr__()
		{
			return ToString();
		}
		#endregion

		public Type Type
		{
			get { return typeof (T); }
		}

		/// <summary>
		/// A field without a model sorts before one with a model; two models compare as
		/// Model.CompareTo does. Anything that is not a single model field sorts before this one.
		/// </summary>
		public int CompareTo(object obj)
		{
			var other = obj as ISingleModelField;
			if (other == null)
				return 1;
			if (other.Value == null)
				return _model == null ? 0 : 1;
			if (_model == null)
				return -1;
			return _model.CompareTo(other.Value);
		}

		public bool IgnoreCompare { get; set; }
	}
}
