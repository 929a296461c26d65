/*
 * Wraps a raw memory range as a field that has no typed value: the value, inner-field, search and
 * Contains queries always come back empty or false, and Type is null. Assigning Source stores the
 * range, calls MemoryRangeUsed on it when it is not null, and then tells the owning model through
 * OnFieldChanged. Dispose releases the range and clears it. CompareTo orders fields only by
 * whether a range is attached.
 */
using System;
using Data.Memory;
using Data.Store;
using Utils;
using Utils.Search;
using System.Collections.Generic;
using Data.Models;
using System.Linq;

namespace Data.Fields
{
    public class DataField : IField
    {
        public DataField(MemoryRange source) : this(source, null)
        {
        }

        public DataField(Model owner) : this (null, owner)
        {
        }

        public DataField(MemoryRange source, Model owner)
        {
            // Source is assigned before Owner, so the setter's OnChange finds Owner still null and
            // no OnFieldChanged is raised during construction, although MemoryRangeUsed still runs
            // for a non-null range.
            Source = source;
            Owner = owner;
        }

        public void LinkValue(DataStore dataStore) {}

        public IEnumerable<TV> GetValues<TV>(bool isRecursive = true)
        {
            yield break;
        }

        public IEnumerable<KeyValuePair<string, IField>> GetInnerFields(bool isRecursive)
        {
            yield break;
        }

        public void Dispose()
        {
            if (_source != null)
            {
                _source.Dispose();
                // Clearing the reference makes a second Dispose do nothing and makes HasContent
                // report false afterwards.
                _source = null;
            }            
        }

        public Model Owner { get; internal set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private MemoryRange _source;

        public bool Contains(string value)
        {
            return false;
        }

        public IEnumerable<SearchMatch> WatchListSearch(SearchTerm term)
        {
            yield break;
        }

        public IEnumerable<SearchMatch> Search(SearchTerm value)
        {
            yield break;
        }

        public bool HasContent
        {
            get 
            {
                // False when no range is attached, when Chunks is empty, or when its first element
                // is null.
                return _source != null && _source.Chunks.FirstOrDefault() != null;
            }
        }

        public bool HasWatchListMatch { get; set; }

        public Type Type
        {
            get { return null; }
        }

        public bool IgnoreCompare { get; set; }

        public MemoryRange Source
        {
            get { return _source; }
            set
            {
                _source = value;
                
                // Notify the DataStore that we are using the memory range
                if(_source != null)
                    _source.MemoryRangeUsed();

                OnChange();
            }
        }

        public override string ToString()
        {
            // With no range attached the length prints as 0, followed by the localized
            // "GlobalBytes" text.
            return string.Format("{0} {1}", Source != null ? Source.Length : 0, Common.Resources.ResourceService.GetString("GlobalBytes"));
        }

        private void OnChange()
        {
            if (Owner != null)
                Owner.OnFieldChanged(this);
        }

        public int CompareTo(object obj)
        {
            DataField df = obj as DataField;
            // Only the presence of a range counts, never its length or bytes: this field with a
            // range against a non-DataField or a rangeless one gives 1, both rangeless gives 0,
            // and both with ranges also gives 0.
            if (df == null)
                return Source == null ? 0 : 1;

            if (df.Source == null)
                return Source == null ? 0 : 1;

            if (Source == null)
                return -1;

            return 0;
        }
    }
}
