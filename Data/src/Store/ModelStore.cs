/*
 * Groups models into one collection per concrete model type, and the type indexer creates each
 * collection on first access by reflection, with a default comparer taken from a static table when
 * one is registered. Add and the non-generic AddRange send temp models to DataStore.TempModels
 * when this store is not temp and no merge is running. All other models go into per-type
 * collections under _collectionSync. Creating a collection raises CollectionChanged and publishes
 * ModelStoreChangedEvent through the event aggregator fetched once in the static constructor.
 * Merge feeds another store's non-empty collections through AddRange, and Search and
 * WatchListSearch lazily yield the models that have at least one match.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zalvetor.Common.Services.Infrastructure;
using Data.Models;
using Data.Models.ApplicationModels;
using Data.Models.LocationModels;
using Microsoft.Practices.Prism.Events;
using Utils;
using Utils.Search;

#endregion

namespace Data.Store
{
    /// <summary>
    /// Published by the indexer each time it creates a new per-type collection, so subscribers
    /// outside the store can learn of new model types.
    /// </summary>
    public class ModelStoreChangedEvent : CompositePresentationEvent<ModelStoreChangedEventArgs>
    {
    }

    /// <summary>
    /// Carries the project Guid and the affected collections; the indexer sends action Add with the
    /// new collection and a null old collection.
    /// </summary>
    public class ModelStoreChangedEventArgs : EventArgs
    {
        public ModelStoreChangedEventArgs(Guid projectId, System.Collections.Specialized.NotifyCollectionChangedAction action, IModelCollection newCollection, IModelCollection oldCollection)
        {
            ProjectId = projectId;
            Action = action;
            NewCollection = newCollection;
            OldCollection = oldCollection;
        }

        public Guid ProjectId { get; private set; }

        public System.Collections.Specialized.NotifyCollectionChangedAction Action { get; private set; }

        public IModelCollection NewCollection { get; private set; }

        public IModelCollection OldCollection { get; private set; }
    }

    public class ModelStore : System.Collections.Specialized.INotifyCollectionChanged, IEnumerable<IModelCollection>
    {
        /// <summary>
        /// Maps a model type to its comparer type; the indexer builds the comparer with a
        /// parameterless constructor, public or not, and unregistered types get a null comparer.
        /// </summary>
        private static Dictionary<Type, Type> _defaultComparers;

        /// <summary>
        /// Shared by every instance; the static constructor guarantees it is non-null once the type
        /// has initialized.
        /// </summary>
        private static readonly IEventAggregator _eventAggregator;

        static ModelStore()
        {
            _defaultComparers = new Dictionary<Type, Type>();
            _defaultComparers.Add(typeof(ApplicationUsage), typeof(ApplicationUsageDefaultComparer));
            _defaultComparers.Add(typeof(BluetoothDevice), typeof(BluetoothDeviceDefaultComparer));
            _defaultComparers.Add(typeof(CalendarEntry), typeof(CalendarEntryDefaultComparer));
            _defaultComparers.Add(typeof(Models.TelephonyModels.Call), typeof(CallLogDefaultComparer));
            _defaultComparers.Add(typeof(Chat), typeof(ChatDefaultComparer));
            _defaultComparers.Add(typeof(Models.ContactModels.Contact), typeof(ContactDefaultComparer));
            _defaultComparers.Add(typeof(Cookie), typeof(CookieDefaultComparer));
            _defaultComparers.Add(typeof(Email), typeof(EmailDefaultComparer));
            _defaultComparers.Add(typeof(InstalledApplication), typeof(InstalledApplicationDefaultComparer));
            _defaultComparers.Add(typeof(Location), typeof(LocationDefaultComparer));
            _defaultComparers.Add(typeof(MMS), typeof(MMSDefaultComparer));
            _defaultComparers.Add(typeof(Note), typeof(NoteDefaultComparer));
            _defaultComparers.Add(typeof(SMS), typeof(SMSDefaultComparer));
            _defaultComparers.Add(typeof(Models.ContactModels.UserAccount), typeof(UserAccountDefaultComparer));
            _defaultComparers.Add(typeof(SearchedItem), typeof(SearchedItemDefaultComparer));
            _defaultComparers.Add(typeof(Password), typeof(PasswordDefaultComparer));
            _defaultComparers.Add(typeof(Models.TelephonyModels.Voicemail), typeof(VoicemailDefaultComparer));
            _defaultComparers.Add(typeof(WebBookmark), typeof(WebBookmarkDefaultComparer));
            _defaultComparers.Add(typeof(WirelessNetwork), typeof(WirelessNetworkDefaultComparer));
            _defaultComparers.Add(typeof(PoweringEvent), typeof(PoweringEventDefaultComparer));
            _defaultComparers.Add(typeof(MobileCard), typeof(MobileCardDefaultComparer));
            _defaultComparers.Add(typeof(CarvedString), typeof(CarvedStringDefaultComparer));
            _defaultComparers.Add(typeof(VisitedPage), typeof(VisitedPageDefaultComparer));
            _defaultComparers.Add(typeof(InstantMessage), typeof(InstantMessageDefaultComparer));

            // If the service is missing, the throw fails type initialization, so every later use
            // of ModelStore fails too.
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (object.ReferenceEquals(_eventAggregator, null))
            {
                throw new Exception("IEventAggregator is missing");
            }
        }

        public ModelStore(DataStore dataStore, bool isTemp)
        {
            DataStore = dataStore;
            // Starts empty; collections appear only when the indexer first sees a type.
            Models = new Dictionary<Type, IModelCollection>();
            IsTemp = isTemp;
        }

        public ModelCollection<T> GetCollection<T>() where T : Model
        {
            // Going through the indexer creates the collection if needed, and the cast holds
            // because the indexer builds ModelCollection<T> for exactly typeof(T).
            IModelCollection models = this[typeof(T)];
            return (ModelCollection<T>)models;
        }

        public bool IsTemp { get; private set; }
        public bool IsEmpty
        {
            get
            {
                // Also true when no collection exists yet, since All over an empty sequence
                // returns true.
                return Models.Values.All(m => m.Count == 0);
            }
        }

        #region IEnumerable

        public IEnumerator<IModelCollection> GetEnumerator()
        {
            // Yields the live dictionary values lazily without taking the lock; GetListModels is
            // the locked snapshot.
            foreach (IModelCollection modelCollection in this.Models.Values)
            {
                yield return modelCollection;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /** used only to give SearchResults list on the UI thread. */
        public List<IModelCollection> GetListModels()
        {
            // Copies the collections while holding the same lock the add paths hold when the
            // indexer adds a new collection.
            lock (_collectionSync)
            {
                return this.ToList();
            }
        }

        #endregion

        #region Add

        public void Add<T>(T model) where T : Model
        {
            // if in the middle of merge operation dont add.
            if (!_isInMerge &&
                !IsTemp && model.IsTemp)
            {
                DataStore.TempModels.Add(model);
                return;
            }

            lock (_collectionSync)
            {
                this[model.GetType()].Add(model);
            }
        }

        public void AddRange(IEnumerable<Model> models)
        {
            IEnumerable<Model> modelsToAdd;
            IEnumerable<Model> tempModels;
            // if in the middle of merge operation dont add.
            if (!_isInMerge && !IsTemp)  
            {
                // Both queries are deferred, so models is enumerated again by Any, by AddRange and
                // by the loop below.
                modelsToAdd = models.Where(m => !m.IsTemp);
                tempModels = models.Where(m => m.IsTemp); 
                if (tempModels.Any())
                {
                    DataStore.TempModels.AddRange(tempModels);
                }
            }
            else
            {
                modelsToAdd = models;
            }

            // Returning here creates no collections and raises no events for an empty input.
            if (!modelsToAdd.Any())
            {
                return;
            }

            lock (_collectionSync)
            {
                // Groups by runtime type so each per-type collection receives a single AddRange
                // call.
                Dictionary<Type, List<Model>> modelsByTypes = new Dictionary<Type, List<Model>>();
                foreach (Model model in modelsToAdd)
                {
                    Type modelType = model.GetType();
                    List<Model> modelList;
                    if (!modelsByTypes.TryGetValue(modelType, out modelList))
                    {
                        modelList = new List<Model>();
                        modelsByTypes.Add(modelType, modelList);
                    }
                    modelList.Add(model);
                }
                foreach (KeyValuePair<Type, List<Model>> modelKVP in modelsByTypes)
                {
                    this[modelKVP.Key].AddRange(modelKVP.Value);
                }
            }
        }

        /// <summary>
        /// Unlike the non-generic overload, this neither diverts temp models nor checks the merge
        /// flag, and everything goes into the collection for typeof(T), whatever each item's
        /// runtime type.
        /// </summary>
        public void AddRange<T>(IEnumerable<T> models) where T : Model
        {
            lock (_collectionSync)
            {
                this[typeof(T)].AddRange(models);
            }
        }

        #endregion Add

        #region Indexer

        /// <summary>
        /// Returns the existing collection or builds one; a type that is not a strict subclass of
        /// Model, including Model itself, gets an ArgumentException.
        /// </summary>
        public IModelCollection this[Type modelType]
        {
            get
            {
                IModelCollection value;
                if (Models.TryGetValue(modelType, out value))
                {
                    return value;
                }

                if (!modelType.IsSubclassOf(typeof(Model)))
                {
                    throw new ArgumentException(string.Format("{0} is not a model type.", modelType.Name));
                }

                Type collectionType = typeof(ModelCollection<>).MakeGenericType(new Type[] { modelType });
                // Needs ModelCollection<T> to declare a constructor taking DataStore and
                // IComparer<T>, public or not.
                ConstructorInfo constructorInfo = collectionType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(DataStore), typeof(IComparer<>).MakeGenericType(modelType) }, null);
                object comparer = null;
                Type defaultComparerType;
                if (_defaultComparers.TryGetValue(modelType, out defaultComparerType))
                {
                    // Left null when the type has no registered comparer, and null is passed on to
                    // the collection constructor.
                    comparer = defaultComparerType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[0], null).Invoke(null);
                }
                value = (IModelCollection)constructorInfo.Invoke(new object[] { this.DataStore, comparer });
                // Stored before any event fires, so a handler that reads this[type] gets this
                // collection instead of building another.
                Models.Add(modelType, value);

                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, value));
                }

                // Published on every creation, whether or not CollectionChanged has subscribers.
                _eventAggregator.GetEvent<ModelStoreChangedEvent>().Publish(new ModelStoreChangedEventArgs(DataStore.ProjectState.Guid, System.Collections.Specialized.NotifyCollectionChangedAction.Add, value, null));

                return value;
            }
        }

        #endregion Indexer

        #region Methods

        public IEnumerable<IModelCollection> GetLocationModels()
        {
            // Only collections that already exist are checked, so no new collection is created
            // here.
            Type locationType = typeof(ILocation);
            foreach (KeyValuePair<Type, IModelCollection> modelCollection in Models)
            {
                if (locationType.IsAssignableFrom(modelCollection.Key))
                {
                    yield return modelCollection.Value;
                }
            }
        }

        public IEnumerable<SearchResult> WatchListSearch(SearchTerm value, IEnumerable<string> types = null)
        {
            IEnumerable<Type> typesToSearch;
            if (value != null &&
                !string.IsNullOrWhiteSpace(value.SearchString))
            {
                // A filter matches the lower-cased type Name, so "sms" selects SMS; a null or
                // empty filter searches every existing collection, and names with no collection
                // are skipped.
                typesToSearch = types != null && types.Count() > 0 ? this.Models.Keys.Where(k => types.Contains(k.Name.ToLower())) : this.Models.Keys.ToArray();
                foreach (Type type in typesToSearch)
                {
                    // Each key comes from Models, so the indexer only looks up and never creates
                    // here.
                    IModelCollection modelCollection = this[type];
                    foreach (Model model in modelCollection)
                    {
                        SearchResult sr = model.WatchListSearch(value);
                        // Results without matches are dropped; results are produced lazily as the
                        // caller enumerates.
                        if (sr != null && sr.Matches.Count > 0)
                        {
                            yield return sr;
                        }
                    }
                }
            }
            yield break;
        }

        public IEnumerable<SearchResult> Search(SearchTerm value, params Type[] types)
        {
            IEnumerable<Type> typesToSearch;
            // No types means every existing collection; given types without a collection are
            // filtered out, so searching never creates collections.
            if (types.Length == 0)
            {
                typesToSearch = this.Models.Keys.ToArray();
            }
            else
            {
                typesToSearch = types.Where(this.Models.ContainsKey);
            }

            foreach (Type type in typesToSearch)
            {
                IModelCollection modelCollection = this[type];
                foreach (Model model in modelCollection)
                {
                    SearchResult sr = model.Search(value);
                    if (sr != null && sr.Matches.Count > 0)
                    {
                        yield return sr;
                    }
                }
            }
            yield break;
        }

        public Type[] Types
        {
            get
            {
                // A copy, so callers can iterate it while collections are being added.
                return Models.Keys.ToArray();
            }
        }
        #endregion Methods

        #region Object Overrides

        public override string ToString()
        {
            List<string> sb = new List<string>();
            foreach (Type t in Types)
            {
                // Produces text such as "ModelStore {SMS: <1 item>, Email: <3 items>}".
                sb.Add(string.Format("{0}: <{1} {2}>", t.Name, this[t].Count, this[t].Count == 1 ? "item" : "items"));
            }
            return string.Format("ModelStore {{{0}}}", string.Join(", ", sb.ToArray()));
        }

        public string __repr__()
        {
            return ToString();
        }

        #endregion Object Overrides

        #region variables

        /// <summary>
        /// Guards every add path and GetListModels.
        /// </summary>
        object _collectionSync = new object();

        #endregion variables

        #region Properties

        public System.Collections.Generic.ICollection<IModelCollection> ModelCollections
        {
            get
            {
                // A live view of the dictionary values, not a copy.
                return this.Models.Values;
            }
        }

        private Dictionary<Type, IModelCollection> Models { get; set; }
        public DataStore DataStore { get; private set; }
        #endregion Properties

        #region INotifyCollectionChanged Members
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region Merge
        private bool _isInMerge = false;
        /// <summary>
        /// A null source is ignored, and the flag set during the loop makes AddRange keep the
        /// source's temp models in this store.
        /// </summary>
        public void Merge(ModelStore modelStore)
        {
            if (modelStore == null)
            {
                return;
            }
            _isInMerge = true;
            foreach (KeyValuePair<Type, IModelCollection> kvp in modelStore.Models)
            {
                if (kvp.Value != null && kvp.Value.Count > 0)
                {
                    // Cast hands the models to the non-generic AddRange, which re-groups them by
                    // runtime type.
                    AddRange(kvp.Value.Cast<Model>());
                }
            }
            _isInMerge = false;

        }
        #endregion
    }

}
