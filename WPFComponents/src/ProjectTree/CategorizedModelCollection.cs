/*
 * Presents a live, read-only view over another model collection that holds only the models whose
 * named field matches one category value. Nothing is copied: enumeration, Count and indexing each
 * re-run the filter over the source, so they reflect its current contents. The constructor
 * subscribes to the source's change events, and each Add, Remove or Replace batch is filtered and
 * re-raised from this view only when some changed items belong to the category. Other actions,
 * such as Reset, are not forwarded.
 */
using Common.Resources;
using Data.Fields;
using Data.Models;
using Data.Store;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace WPFComponents.ProjectTree
{
    public class CategorizedModelCollection : IModelCollection, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Localized label for the uncategorized group; a category whose value text equals it
        /// matches models whose field is empty (see Filter).
        /// </summary>
        private readonly string _uncategorized = ResourceService.GetString("DataModelsUncategorized");

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        #region IModeCollection

        public CategorizedModelCollection(IModelCollection source, string fieldName, object value, List<string> fieldNamesChain)
        {
            Id = Guid.NewGuid();
            _source = source;
            FieldName = fieldName;
            FieldNamesChain = fieldNamesChain;

            _value = value;

            // This subscription is what lets the view re-raise source changes, so bound controls
            // update without re-reading the source.
            _source.CollectionChanged += OnCollectionChanged;
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                OnCollectionChanged(e, e.NewItems);
            }

            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                OnCollectionChanged(e, e.OldItems);
            }
        }

        public string FieldName { get; private set; }

        public string CategoryName 
        {
            // The same text is what Filter compares field values against.
            get { return _value.ToString(); }
        }
        public List<string> FieldNamesChain { get; private set; }


        public Guid Id { get; private set; }

        public Type ModelType
        {
            get
            {
                return _source.ModelType;
            }
        }
        public DataStore DataStore
        {
            get
            {
                return _source.DataStore;
            }
        }
        public IList CloneShallow()
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IEnimerable<Model>
        public IEnumerator<Model> GetEnumerator()
        {
            return Filter(_source.Cast<Model>()).GetEnumerator();
        }

        /// <summary>
        /// Lazy iterator comparing each model's field value, as text, with the category text using
        /// case-sensitive equality. For example, category value 5 gives "5" and matches a field
        /// whose Value.ToString() is "5". When the category text equals the uncategorized label it
        /// becomes "", so only fields without content match. Models whose field is not an
        /// ISingleField never match.
        /// </summary>
        IEnumerable<Model> Filter(IEnumerable<Model> source)
        {
            var stringValue = _value.ToString();

            if (stringValue == _uncategorized)
            {
                stringValue = "";
            }
            foreach (var item in source)
            {                
                var field = item.GetFieldByName(FieldName);
                var singleField = field as ISingleField;

                // A field that has content but a null Value falls through, and the else branch
                // also rejects it because it has content, so such models appear in no category.
                if (singleField != null && singleField.Value != null && singleField.HasContent)
                {
                    if (singleField.Value.ToString().Equals(stringValue))
                    
                        yield return item;
                }
                else if (singleField != null && string.IsNullOrEmpty(stringValue) && !singleField.HasContent)
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IList members
        public void AddRange(IEnumerable items)
        {
            throw new NotImplementedException();
        }

        public int Add(object value)
        {
           throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(object value)
        {
            throw new NotImplementedException();
        }

        public int IndexOf(object value)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, object value)
        {
            throw new NotImplementedException();
        }

        public bool IsFixedSize
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public void Remove(object value)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public object this[int index]
        {
            get
            {
                // ElementAt re-enumerates the filter from the start, so reaching match i walks the
                // source up to it; an index past the last match throws
                // ArgumentOutOfRangeException.
                return Filter(_source.Cast<Model>()).ElementAt(index);
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            // Walks the entire source on every call.
            get { return Filter(_source.Cast<Model>()).Count(); }
        }

        public bool IsSynchronized
        {
            get { return _source.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return _source.SyncRoot; }
        }
        #endregion

        private IModelCollection _source;
        private object _value;

        /// <summary>
        /// Filters only the changed items, not the whole source. For example, adding three models
        /// of which one matches raises a single Add carrying that one model. The raised events
        /// carry no index.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e, IList list)
        {
            var itemsList = list.Cast<Model>();
            var filteredItems = Filter(itemsList).ToList();
            
            if (filteredItems.Count > 0){
                if (CollectionChanged != null)
                {
                    var action = e.Action;
                    if (action == NotifyCollectionChangedAction.Replace)
                    {
                        // For a Replace this method runs twice, once with NewItems and once with
                        // OldItems. The reference comparison tells which run this is, so new
                        // matching items are announced as Add and old ones as Remove.
                        action = list == e.NewItems ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Remove;
                    }
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, (IList)filteredItems));
                }
            }
        }
    }
}
