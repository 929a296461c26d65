/*
 * Holds one typed value together with the memory range it came from. Both are kept in a
 * SourceValuePair that is created only when a value or source is first given. Changes reach the
 * owning Model through OnFieldChanged, either directly from Init, IsInferred and Source, or when
 * the pair raises PropertyChanged, which is also passed on to listeners as "Value". Setting Value
 * while the owner sits in a collection with a data store relinks the value for streaming. Text
 * search checks the stored value and, when the owner has translated text for this field, that
 * translation as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Data.Memory;
using Data.Models;
using Data.Store;
using Services.Translation;
using Utils.Search;
using Utils.Streams;

namespace Data.Fields
{
	/// <summary>
	/// Carries a single value of type T, stored by the constructor and replaceable through the
	/// setter.
	/// </summary>
	public class ValueChangingEventHandlerArgs<T>
	{
		public T Value { get; set; }

        public ValueChangingEventHandlerArgs(T value)
        {
            Value = value;
        }
	}

    /// <summary>
    /// A simple class that holds a the value of a field
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Field<T> : ISingleField, IField, IDisposable, INotifyPropertyChanged, IComparable, IReadOnlySourceValuePair, IEquatable<Field<T>>
    {
        private SourceValuePair<T> _value;
        private bool _isInferred;
        private bool _hasWatchlistMatch;

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// In fields which aggregate multiple values, we need to be able to disable
        /// comparison between those fields.
        /// </summary>
        public bool IgnoreCompare { get; set; }

        /// <summary>
        /// Create a new field which owns the supplied value
        /// </summary>
        /// <param name="value"></param>
        public Field(T value)
            : this(value, null)
        {
        }

        /// <summary>
        /// Create a field owned by the supplied owners.
        /// </summary>
        public Field(Model owner)
            : this(default(T), owner)
        {
        }

        /// <summary>
        /// Value is assigned before Owner, so the Value setter finds no owner yet and does not link
        /// to a data store during construction.
        /// </summary>
        public Field(T value, Model owner)
        {
            Value = value;
            Owner = owner;
        }

        /// <summary>
        /// Does nothing when the pair is null, holds null, or holds something that is not a T;
        /// otherwise value and source go through Init(T, MemoryRange).
        /// </summary>
        public void Init(IReadOnlySourceValuePair pair)
        {
            if (pair != null && pair.Value != null && pair.Value is T)
            {
                var value = (T)pair.Value;
                
                Init(value, pair.Source);
            }
        }

        /// <summary>
        /// Uses the same filter as the other overload, but the chunk list source is wrapped in a
        /// new MemoryRange before it is stored.
        /// </summary>
        public void Init(IChunkListValuePair pair)
        {
            if (pair != null && pair.Value != null && pair.Value is T)
            {
                var value = (T)pair.Value;

                Init(value, new MemoryRange(pair.Source));
            }
        }

	    /// <summary>
	    /// Unlike the Value setter, this stores the source too, claims it by setting its Owner to
	    /// this field, and always notifies the owner even when nothing changed; it does not relink
	    /// to a data store.
	    /// </summary>
	    public void Init(T value, MemoryRange source)
	    {
            if (_value == null)
            {
                _value = new SourceValuePair<T>(value, source);
                _value.PropertyChanged += ValuePropertyChanged;
            }
            else
            {
                _value.Value = value;
                _value.Source = source;
            }
			
			if (_value.Source != null)
				_value.Source.Owner = this;

			OnChange();
	    }

        /// <summary>
        /// Replaces this fields backing for streaming linking
        /// </summary>
        public void LinkValue(DataStore dataStore)
        {
            FieldDataLinker.Link(Value, dataStore);
        }

        /// <summary>
        /// Yields the value only when T is exactly TV, so asking for a base type or interface
        /// yields nothing; isRecursive has no effect because a single field has no inner fields.
        /// </summary>
        public IEnumerable<TV> GetValues<TV>(bool isRecursive = true)
        {
            if (Type == typeof(TV))
                yield return (TV)(object)Value;
        }

        public IEnumerable<KeyValuePair<string, IField>> GetInnerFields(bool isRecursive)
        {
            yield break;
        }

        /// <summary>
        /// Returns 1 for anything that is not an ISingleField, which sorts this field after it.
        /// </summary>
        public int CompareTo(object other)
        {
            var oth = other as ISingleField;
            if (oth == null)
                return 1;

            var comp = Value as IComparable;

            // When the value is not IComparable, comp is null here and the comparer gets null as
            // its first argument: it returns 0 if the other value is also not IComparable, and
            // otherwise -1, which puts this field first.
            return comp != null ? comp.CompareTo(oth.Value) : StringComparer.InvariantCulture.Compare(comp, oth.Value as IComparable);
        }

        /// <summary>
        /// Without an owner, changes are still raised through PropertyChanged but reported to no
        /// model.
        /// </summary>
        private void OnChange()
        {
            if (Owner != null)
                Owner.OnFieldChanged(this);
        }

        #region Object functions

        /// <summary>
        /// Compares only the values with object.Equals, so sources and flags such as IsInferred
        /// play no part.
        /// </summary>
        public bool Equals(Field<T> other)
        {
            return Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            var objField = obj as Field<T>;
            if (objField is null)
                return false;

            return ReferenceEquals(objField, this) || Equals(objField);
        }

        public override string ToString()
        {
            return string.Format("{0}", Value);
        }

        /// <summary>
        /// Gives the empty string when there is no content or when the value is not a string; a
        /// Field&lt;int&gt; holding 5 gives "", not "5".
        /// </summary>
        public string StringValue
        {
            get
            {
                if (!HasContent)
                {
                    return string.Empty;
                }

                var str = Value as string;

                if (str == null)
                    return string.Empty;
                
                return str;
            }
        }

        public T Value
        {
            get { return _value != null ? _value.Value : default(T); }
            set 
            { 
                // The assignment is skipped only when the current value is non-null and equal to
                // the new one; a null current value always lets the new one through, even another
                // null.
                if (_value == null || _value.Value == null ||
                    (_value.Value != null && !_value.Value.Equals(value)))
                {
                    // A null value never creates the pair, so assigning null to an empty field
                    // leaves Value reading default(T).
                    if (_value == null && value != null)
                    {
                        _value = new SourceValuePair<T>(value);
                        _value.PropertyChanged += ValuePropertyChanged;
                    }
                    
					// The setter never calls OnChange itself; the owner hears of the change only
					// if the pair raises PropertyChanged into ValuePropertyChanged.
					if (_value != null)
                    	_value.Value = value;

                    // Linking needs the whole chain of owner, its collection and that collection's
                    // store; a field whose owner is not yet in such a collection stays unlinked
                    // until LinkValue is called.
                    if (Owner != null && Owner.ModelCollection != null && 
                        Owner.ModelCollection.DataStore != null)
                    {
                        LinkValue(Owner.ModelCollection.DataStore);
                    }
                }
            }
        }

        /// <summary>
        /// Passes on any property change of the pair as a "Value" change and informs the owner, so
        /// a change to either the value or the source counts as a field change.
        /// </summary>
        private void ValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Value");
            OnChange();
        }

        /// <summary>
        /// Changing this informs the owner but raises no PropertyChanged.
        /// </summary>
        public bool IsInferred
        {
            get { return _isInferred; }
            set
            {
                if (_isInferred != value)
                {
                    _isInferred = value;
                    OnChange();
                }
            }
        }

        /// <summary>
        /// The reverse of IsInferred: only PropertyChanged is raised, the owner is not told, and
        /// assigning the current value raises nothing.
        /// </summary>
        public bool HasWatchListMatch
        {
            get { return _hasWatchlistMatch; }
            set
            {
                if (value == _hasWatchlistMatch)
                    return;
                
                _hasWatchlistMatch = value;

                OnPropertyChanged("HasWatchListMatch");
            }
        }

        object IReadOnlySourceValuePair.Value
        {
            get { return Value; }
        }

        public Type Type
        {
            // The declared type T, not the runtime type of the stored value.
            get { return typeof(T); }
        }

        public MemoryRange Source
        {
            get { return _value != null ? _value.Source : null; }

            set
            {
                if (_value == null || _value.Source != value)
                {
                    // Assigning a source to a field with no pair creates one holding default(T),
                    // so a source can exist before any value.
                    if (_value == null)
                    {
                        _value = new SourceValuePair<T>(default(T), value);
                        _value.PropertyChanged += ValuePropertyChanged;
                    }
                    else
                    {
                        _value.Source = value;
                    }
					
                    // Setting the source to null clears it but leaves the Owner of the previous
                    // range as it was.
                    if (_value.Source != null)
                        _value.Source.Owner = this;

                    OnChange();
                }
            }
        }

        public override int GetHashCode()
        {
            // Returns 0 while no pair exists; otherwise the hash comes from the pair.
            if (_value == null)
            {
                return 0;
            }
			
            return _value.GetHashCode();
        }

        #endregion

        public void Dispose()
        {
            if (_value != null)
            {
                // Unsubscribing before disposing stops the field from passing on notifications
                // from the pair.
                _value.PropertyChanged -= ValuePropertyChanged;
                _value.Dispose();
            }
        }

        /// <summary>
        /// Set when the field belongs to a Model; the Value setter relies on it to link to a data
        /// store, and Search relies on it to look up translations.
        /// </summary>
        public Model Owner { get; internal set; }

        /// <summary>
        /// All data chains must implement filtering
        /// </summary>
        /// <param name="value">The value we want to filter for</param>
        /// <returns>The result filtering the value</returns>
        public bool Contains(string value)
        {
            // Checks only the stored value, not its translation, unlike Search.
            if (Contains(_value, value))
            {
                return true;
            }

            return false;
        }

        public static bool Contains<T2>(SourceValuePair<T2> sourceValuePair, string value)
        {
            // Converts the value to text, turns newlines into spaces and looks for the text
            // case-insensitively with ordinal rules. For example, a value of "Main\nStreet" and
            // the text "n s" give "Main Street", which contains it, so the result is true. A
            // missing pair or a value with empty text gives false. An empty search text matches
            // any non-empty value, because IndexOf finds it at position 0.
            var sumStr = sourceValuePair != null ? Convert.ToString(sourceValuePair.Value).Replace("\n", " ") : string.Empty;

            if (sumStr.Length == 0)
            {
                return false;
            }
			
            var indexOf = sumStr.IndexOf(value, StringComparison.OrdinalIgnoreCase);

            return indexOf != -1;
        }

        /// <summary>
        /// Checks for the string in value, using the options specified in term
        /// </summary>
        /// <param name="sourceValuePair"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool Contains<T2>(SourceValuePair<T2> sourceValuePair, SearchTerm value)
        {
            var sumStr = sourceValuePair != null ? Convert.ToString(sourceValuePair.Value).Replace("\n", " ") : string.Empty;

            if (sumStr.Length == 0)
            {
                return false;
            }
			
            // Only the term's SearchString is used; no other setting on the term affects this
            // check.
            var indexOf = sumStr.IndexOf(value.SearchString, StringComparison.OrdinalIgnoreCase);

            return indexOf != -1;
        }

        public IEnumerable<SearchMatch> WatchListSearch(SearchTerm term)
        {
            // The flag is set only while results are enumerated and only when a match appears;
            // nothing here resets it to false.
            foreach (var result in Search(term))
            {
                HasWatchListMatch = true;
                yield return result;
            }
        }

        public IEnumerable<SearchMatch> Search(SearchTerm term)
        {
            // A lazy iterator giving at most two matches, one for the stored value and one for the
            // translation; the translation service is queried only if enumeration goes past the
            // first.
            var result = Search(_value, term);

           var first = result.FirstOrDefault();
            if (first != null)
            {
                // A match means Contains found text, so _value is not null here; the index -1
                // replaces the 0 set by the static Search.
                first.Source = _value.Source;
                first.Field = this;
                first.MultiFieldIndex = -1;

                yield return first;
            }

            // if the text is translated, we want to make sure that the translation can be searched as well.
            if (Owner == null)
                yield break;

            // The lookup is keyed by the owner's Id and the name the owner gives this field.
            var translated = TranslationService.GetTranslationData(Owner.Id, Owner.GetFieldName(this));

            if (translated != null && translated.IsTranslated == true)
            {
                var translatedResult = Search(new SourceValuePair<string>(translated.TranslatedText), term);

                var translatedFirst = translatedResult.FirstOrDefault();

                if (translatedFirst != null)
                {
                    // The translated match points at the original value's source, since the
                    // translated text has no range of its own.
                    translatedFirst.Source = _value.Source;
                    translatedFirst.Field = this;
                    translatedFirst.MultiFieldIndex = -1;

                    yield return translatedFirst;
                }
            }
        }

        public static IEnumerable<SearchMatch> Search<T2>(SourceValuePair<T2> sourceValuePair, SearchTerm searchTerm)
        {
            // Yields nothing for a null term or when the text is absent, and at most one match
            // otherwise.
            if (searchTerm != null && Contains(sourceValuePair, searchTerm))
            {
                var match = SearchMatch.SearchTerm(sourceValuePair.Value.ToString(), searchTerm);
                if (match != null)
                {
                    // Only one valid match can be generated for a search term
					match.Source = sourceValuePair.Source;
					match.MultiFieldIndex = 0;
                    yield return match;
                }
            }
        }

        public bool HasContent
        {
            get
            {
                // A value whose ToString is empty, such as "", counts as no content.
                return _value != null && _value.Value != null && !string.IsNullOrEmpty(_value.Value.ToString());
            }
        }

        public string __repr__()
        {
            // For example, a field holding 42 gives Field(42).
            return string.Format("Field({0})", this);
        }
    }
}
