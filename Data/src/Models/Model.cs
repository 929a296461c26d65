using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Data.EntityKey;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Store;
using Services;
using Services.Translation;
using Utils.Search;
using Utils.Types;

namespace Data.Models
{
    using EntityKey = Data.EntityKey.EntityKey;

    /// <summary>
    /// Models also serve as jump targets for one another and for nodes, and compare by type plus
    /// field contents. The == and != operators use that content equality, so a test of reference
    /// identity needs ReferenceEquals.
    /// </summary>
    public abstract class Model : INotifyPropertyChanged, IEquatable<Model>, IIdentifiable, IDisposable, IComparable, IUniqueInfo, IJumpable
    {
        // Do not use this dictionary directly. Use GetFieldsForType.
        private static readonly Dictionary<Type, List<PropertyInfoEx>> FieldProperties = new Dictionary<Type, List<PropertyInfoEx>>();

        /// <summary>
        /// Backing value for Deleted; its string form goes into every entity key and is the first
        /// thing EqualsByKey checks.
        /// </summary>
        private Data.Files.DeletedState _deleted;
        private Data.Files.DecodingConfidence _decodingConfidence;
        /// <summary>
        /// The collection holding this model. Assigning it through ModelCollection relinks all
        /// fields, and when the collection is also a field, changes here are reported to that
        /// field's owner.
        /// </summary>
        private Data.Store.IModelCollection _owner;

        /// <summary>
        /// One cached entry per field property of a concrete model type: a compiled delegate that
        /// builds the field for an owner, one that assigns it to the property, the property name,
        /// and whether the property carries IgnoreCompareAttribute.
        /// </summary>
        private class PropertyInfoEx
        {
            public readonly FieldCreator Creator;
            public readonly FieldSetter Setter;
            public readonly string Name;
            public readonly bool IgnoreCompare;

            public PropertyInfoEx(FieldCreator ctor, FieldSetter setter, string name, bool ignoreCompare)
            {
                Creator = ctor;
                Setter = setter;
                Name = name;
                IgnoreCompare = ignoreCompare;
            }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised for Deleted and DecodingConfidence on every assignment, even of the same value,
        /// and raised under a field's name when a model nested under that field changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Fields that identify this model, in the order their memory keys or values are joined for
        /// the simple key hash; the same sequence feeds GetComplexFieldsKeys.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<string, IField>> GetUniqueFields();

        /// <summary>
        /// Runs before the body of every derived constructor, so the fields already exist when
        /// subclass constructor code runs.
        /// </summary>
        protected Model()
        {
            // Each instance gets a fresh id; GetTranslations looks translations up by it.
            Id = Guid.NewGuid();
            DecodingConfidence = DecodingConfidence.High;

            // Creates one instance per field property of the concrete type through the cached
            // delegates; derived field initializers have already run at this point, but derived
            // constructor bodies have not.
            CreateFields();

            JumpTargets = new List<IIdentifiable>();
        }

        public Guid Id { get; private set; }

        public Data.Files.DeletedState Deleted
        {
            get { return _deleted; }
            set
            {
                _deleted = value;
                OnPropertyChanged("Deleted");
            }
        }

        public Data.Files.DecodingConfidence DecodingConfidence
        {
            get { return _decodingConfidence; }
            set
            {
                _decodingConfidence = value;
                OnPropertyChanged("DecodingConfidence");
            }
        }

        /// <summary>
        /// Holds links in both directions, filled by the LinkModels overloads; the list is
        /// settable, so replacing it drops existing links from this side only.
        /// </summary>
        public IList<IIdentifiable> JumpTargets { get; set; }


        /// <summary>
        /// Adds each model to the other's JumpTargets. A null argument does nothing, and because
        /// membership is not checked, linking the same model twice adds it twice.
        /// </summary>
        public void LinkModels(Model model)
        {
            if (model != null)
            {
                JumpTargets.Add(model);
                model.JumpTargets.Add(this);
            }
        }

        /// <summary>
        /// Same two-way link to a node, using the node's own JumpTargets list.
        /// </summary>
        public void LinkModels(Node node)
        {
            if (node != null)
            {
                JumpTargets.Add(node);
                node.JumpTargets.Add(this);
            }
        }

        /// <summary>
        /// True when this model, or any model reachable through its single- and multi-model fields,
        /// is carved; the check recurses through each nested model's own IsTemp and stops at the
        /// first hit.
        /// </summary>
        public bool IsTemp
        {
            get
            {
                if (IsCarved)
                    return true;

                foreach (var fieldPair in GetFields())
                {
                    // A single-model field with no value is skipped rather than treated as
                    // temporary.
                    var singleModelField = fieldPair.Value as ISingleModelField;
                    if (singleModelField != null &&
                        singleModelField.Value != null &&
                        singleModelField.Value.IsTemp)
                        return true;

                    var multiModelField = fieldPair.Value as IMultiModelField;
                    if (multiModelField != null)
                    {
                        foreach (var item in multiModelField.Items)
                        {
                            if (item.IsTemp)
                                return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Derived only from CarveSource: any non-null source marks the model as carved and,
        /// through IsTemp, marks every model that contains it as temporary.
        /// </summary>
        public bool IsCarved
        {
            get { return CarveSource != null; }
        }

        private CarveSource _carveSource;

        public CarveSource CarveSource
        {
            get
            {
                return _carveSource;
            }
            set
            {
                _carveSource = value;
            }
        }

        /// <summary>
        /// False when no field has content, which includes the base GetFields that yields nothing;
        /// EqualsByKey and GetComplexFieldsKeys use this to skip empty nested models.
        /// </summary>
        public virtual bool HasContent
        {
            get { return GetFields().Any(pair => pair.Value.HasContent); }
        }


        /// <summary>
        /// Assigning a collection, including null, always calls LinkAllFields, which only acts when
        /// the new collection has a data store.
        /// </summary>
        public IModelCollection ModelCollection
        {
            get { return _owner; }
            set
            {
                _owner = value;
                LinkAllFields();
            }
        }

        /// <summary>
        /// This method links all the fields contained in the model with the associated data store.
        /// </summary>
        public void LinkAllFields()
        {
            // Without a collection or a data store there is nothing to link to, so the fields keep
            // whatever link they already had.
            if (ModelCollection == null || ModelCollection.DataStore == null)
                return;

            foreach (var fieldPair in GetFields())
            {
                fieldPair.Value.LinkValue(ModelCollection.DataStore);
            }
        }

        /// <summary>
        /// this method creates a shallow copy of the current model, without cloning the internal fields.
        /// </summary>
        /// <returns></returns>
        public Model CloneWithoutFields()
        {
            // Activator needs a public parameterless constructor on the concrete type; that
            // constructor runs CreateFields, so the copy gets new, empty fields rather than
            // sharing the source's.
            Model clonedModel = (Model)Activator.CreateInstance(GetType());

            // The copy takes over the source's Id, so it has the same identity, including for
            // translation lookups.
            clonedModel.Id = Id;
            clonedModel.Deleted = Deleted;
            clonedModel.DecodingConfidence = DecodingConfidence;
            // Assigned last: while it is still null, the Deleted and DecodingConfidence
            // notifications above cannot bubble to an owning field. Assigning it also links the
            // copy's new fields to the shared data store.
            clonedModel.ModelCollection = ModelCollection;

            return clonedModel;
        }

        public bool FieldExists(string name)
        {
            var f = GetFieldByName(name);
            return f != null;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive key; when nothing matches, FirstOrDefault gives a
        /// default pair whose Value is null.
        /// </summary>
        public IField GetFieldByName(string name)
        {
            var fieldKP = GetFields().FirstOrDefault(f => f.Key == name);
            return fieldKP.Value;
        }

        #region Field handling

        /// <summary>
        /// Compiled in CreateProperties to call a field type's constructor that takes the owning
        /// model.
        /// </summary>
        private delegate IField FieldCreator(Model owner);

        /// <summary>
        /// Compiled in CreateProperties to cast the model to its concrete type and the field to the
        /// property type, then call the property setter.
        /// </summary>
        private delegate void FieldSetter(Model model, IField instance);

        /// <summary>
        /// Also callable from subclasses; calling it again replaces every field with a fresh
        /// instance.
        /// </summary>
        protected void CreateFields()
        {
            foreach (PropertyInfoEx pi in GetFieldsForType(GetType()))
            {
                IField instance = pi.Creator(this);
                pi.Setter(this, instance);
                // The IgnoreCompare flag is copied onto the field instance, so Equals and
                // GetHashCode can filter on it without reflection.
                instance.IgnoreCompare = pi.IgnoreCompare;
            }

        }

        /// <summary>
        /// Subclasses override this to list their fields as name and instance pairs. Without an
        /// override a model has no content, and all instances of that type compare equal and share
        /// one hash.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            yield break;
        }


        /// <summary>
        /// Returns an enumerator that iterates through all the fields of the model and of all its sub fields (recursively)
        /// </summary>
        /// <param name="isRecursive"></param>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, IField>> GetFields(bool isRecursive)
        {
            // first send forth the model's first-line fields
            foreach (var field in GetFields())
            {
                // The parent field is yielded before any of its inner fields.
                yield return field;
                // Inner fields come from the field's own GetInnerFields with its recursion flag
                // set.
                if (isRecursive)
                    // then enumerate its subfields - if needed - by calling the field's own GetFields method
                    foreach (var innerField in field.Value.GetInnerFields(true))
                        yield return innerField;
            }
        }

        #endregion

        /// <summary>
        /// Returns the cached descriptions of the field properties declared by the given type
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<PropertyInfoEx> GetFieldsForType(Type T)
        {
            // Cached per concrete type and built on first request. Later models of the same type
            // reuse the compiled delegates.
            // Models are made on several threads at once (parsers run in the background), so the
            // cache is read and filled under a lock.
            List<PropertyInfoEx> res;

            // The lookup and any first-time build of the delegates both happen inside the lock. A
            // second thread asking for the same type therefore waits and then finds the finished
            // list instead of building it again, which would make Add throw on the duplicate key.
            lock (FieldProperties)
            {
                if (!FieldProperties.TryGetValue(T, out res))
                {
                    var newRes = CreateProperties(T);
                    FieldProperties.Add(T, newRes);

                    return newRes;
                }
            }

            return res;
        }

        /// <summary>
        /// Builds delegate descriptions for every public property of T whose type implements
        /// IField, in reflection order. Properties that fail are left out, so a model can end up
        /// with fewer created fields than field properties.
        /// </summary>
        private static List<PropertyInfoEx> CreateProperties(Type T)
        {
            var result = new List<PropertyInfoEx>();

            foreach (var pi in GetFieldProperties(T))
            {
                try
                {
                    // this optimization has been added to reduce model creation heavy cost (tl;dr reduce runtime - reflection - cpu cycles)
                    var ctor = pi.PropertyType.GetConstructor(new Type[] { typeof(Model) });
                    // GetConstructor with a type array finds only public instance constructors, so
                    // a field type needs a public constructor taking exactly a Model to be created
                    // automatically.
                    if (ctor == null)
                        continue; // not a field type - will be omitted

                    // create special constructor expression and compile it to lambda
                    var firstParam = Expression.Parameter(typeof(Model), "owner");
                    // Equivalent to owner => new FieldType(owner); compiling it once per type
                    // avoids a reflective call for every model created.
                    var callConstructor = Expression.New(ctor, firstParam);
                    var construcLambda = Expression.Lambda(typeof(FieldCreator), callConstructor, firstParam);
                    var creator = (FieldCreator)construcLambda.Compile();

                    // Non-public setters are accepted. A get-only property yields null here, which
                    // makes Expression.Call throw and sends the property to the catch below.
                    var setMethod = pi.GetSetMethod(true);

                    var instanceParam = Expression.Parameter(typeof(Model), "this");
                    // The cache is keyed by GetType(), so this delegate is only ever invoked with
                    // a model of type T and the cast holds.
                    var castInstance = Expression.Convert(instanceParam, T);

                    var valueParam = Expression.Parameter(typeof(IField), "value");
                    // Casts the created field from IField back to the exact property type the
                    // setter expects.
                    var castValue = Expression.Convert(valueParam, pi.PropertyType);

                    var fullExpression = Expression.Call(castInstance, setMethod, castValue);

                    var lambda = Expression.Lambda(typeof(FieldSetter), fullExpression, instanceParam, valueParam);
                    var setter = (FieldSetter)lambda.Compile();


                    // Read once here and copied onto each new field instance in CreateFields.
                    bool ignoreCompare = pi.GetCustomAttributes(typeof(IgnoreCompareAttribute), false).Any();



                    result.Add(new PropertyInfoEx(creator, setter, pi.Name, ignoreCompare));
                }
                catch (Exception)
                {
                    // Any failure while building the delegates only writes the type name to the
                    // console; the property is skipped and the remaining properties are still
                    // processed.
                    Console.WriteLine("Cant create model " + T.Name);
                    // ignore types without a relevant constructor
                }
            }


            return result;
        }

        #region Filter, Search

        /// <summary>
        /// Splits on spaces, drops empty entries, and requires every word to be contained in at
        /// least one top-level field; for example 'red car' matches when one field contains 'red'
        /// and another contains 'car'. An empty or space-only term leaves no words, so All returns
        /// true.
        /// </summary>
        public bool Filter(string filterTerm)
        {

            // Split filterTerm into seperate words.
            string[] ft = filterTerm.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return ft.All(t => GetFields().Any(f => f.Value.Contains(t)));
        }

        /// <summary>
        /// Rewrites a match's field name into a path rooted at this model's field. For field
        /// 'Items', index 2 and inner name 'Title' the result is 'Items[2].Title'; with index -1
        /// and no inner name it is just 'Items'.
        /// </summary>
        private void SetSearchMatch(SearchMatch match, string fieldName)
        {
            string multiFieldIndexString = match.MultiFieldIndex == -1 ? "" : string.Format("[{0}]", match.MultiFieldIndex);

            if (!String.IsNullOrEmpty(match.FieldName))
                match.FieldName = string.Format("{0}{1}.{2}", fieldName, multiFieldIndexString, match.FieldName);
            else
                match.FieldName = string.Format("{0}{1}", fieldName, multiFieldIndexString);
        }
        #endregion Filter, Search

        /// <summary>
        /// Yields translations for this model and every nested model, keyed by a dotted path that
        /// starts with a dot. Each field is tested as single model, multi model, multi field and
        /// single field in that order, and only the first matching kind is used.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, TranslationData>> GetTranslations(Model model, string prefix = "")
        {
            if (model == null)
                yield break;

            foreach (var pair in model.GetFields())
            {
                IField field = pair.Value;
                string fieldName = pair.Key;

                var singleModelField = field as ISingleModelField;
                if (singleModelField != null)
                {
                    // The recursion uses the nested model's own Id for lookups; a null nested
                    // value ends that branch through the null check at the top.
                    foreach (var item in GetTranslations(singleModelField.Value, prefix + "." + fieldName))
                    {
                        yield return item;
                    }

                    continue;
                }

                var multiModelField = field as IMultiModelField;
                if (multiModelField != null)
                {
                    int counter = 0;
                    foreach (var item in multiModelField.Items)
                    {
                        // Items of a multi-model field get a zero-based '+n' suffix; for example,
                        // prefix '' and field 'Parts' give '.Parts+0', then '.Parts+1'.
                        foreach (var translation in GetTranslations(item, prefix + "." + fieldName + "+" + counter))
                        {
                            yield return translation;
                        }

                        counter++;
                    }

                    continue;
                }

                var multiField = field as IMultiField;
                if (multiField != null)
                {
                    // Multi-field items are numbered from one and named by TranslationService,
                    // unlike the zero-based model items above.
                    int counter = 1;

                    foreach (var multiFieldItem in multiField.Items)
                    {
                        //*****************************************************************************************
                        // translation is the translation item
                        // item is not used for the case of IMultiField
                        //    because the source contain no translation (is not a model)
                        //    but translation is depenedant on item!!!
                        string multiFieldItemName = TranslationService.GenerateOneBasedIndexedName(fieldName, counter);
                        var translation = TranslationService.GetTranslationData(model.Id, multiFieldItemName);
                        // The first item without a translation ends the walk over this field, so
                        // later items are not yielded even if they have one.
                        if (translation == null)
                            break;

                        yield return new KeyValuePair<string, TranslationData>(prefix + "." + multiFieldItemName, translation);

                        counter++;
                    }

                    continue;
                }

                var singleField = field as ISingleField;
                if (singleField != null)
                {
                    // Single fields are looked up under the bare field name on this model's Id and
                    // skipped when nothing is stored.
                    var translation = TranslationService.GetTranslationData(model.Id, fieldName);
                    if (translation == null)
                        continue;
                    yield return new KeyValuePair<string, TranslationData>(prefix + "." + fieldName, translation);
                }
            }
        }

        /// <summary>
        /// Returns an empty result, still tied to this model, when the term is null or blank.
        /// Otherwise it collects every field's matches, with names rewritten into paths by
        /// SetSearchMatch.
        /// </summary>
        public SearchResult WatchListSearch(SearchTerm searchTerm)
        {
            SearchResult result = new SearchResult(this, searchTerm);

            if (searchTerm == null)
            {
                return result;
            }
            if (string.IsNullOrWhiteSpace(searchTerm.SearchString))
            {
                return result;
            }


            foreach (var pair in GetFields())
            {
                IField field = pair.Value;
                var currentResult = field.WatchListSearch(searchTerm);
                foreach (var searchMatch in currentResult)
                {
                    SetSearchMatch(searchMatch, pair.Key);
                    result.Matches.Add(searchMatch);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike WatchListSearch, this makes no blank-term check, and each match's FieldName is
        /// replaced by the top-level key alone, dropping any index or inner name the field set.
        /// </summary>
        public SearchResult Search(SearchTerm searchTerm)
        {
            var result = new SearchResult(this, searchTerm);

            foreach (var pair in GetFields())
            {
                IField field = pair.Value;
                var currentResult = field.Search(searchTerm);
                foreach (var searchMatch in currentResult)
                {
                    searchMatch.FieldName = pair.Key;

                    result.Matches.Add(searchMatch);
                }
            }
            return result;
        }

        #region GetFieldValuesOfType
        /// <summary>
        /// Generic method to get the value of all fields of a given type (even if the return value is null)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> GetFieldValuesOfType<T>()
        {
            return this.GetFieldValuesOfType<T>(false);
        }

        /// <summary>
        /// Generic method to get the value of all fields of a given type (even if the return value is null)
        /// </summary>
        /// <typeparam name="T">The type we want to search all fields of (in order to return them) on the current model instance</typeparam>
        /// <param name="isRecursive">if true - also search the same field in sub fields - otherwise only search in current model</param>
        /// <returns></returns>
        public IEnumerable<T> GetFieldValuesOfType<T>(bool isRecursive)
        {
            // Keeps fields whose Type equals T exactly, not subtypes; with isRecursive,
            // multi-model fields are kept as well, whatever their Type. GetValues is always called
            // with true, so how deep the search goes within a kept field is up to that field.
            return this.GetFields().Where(field => field.Value.Type == typeof(T) ||
                    // if isRecursive is on - returns all fields of given type (T)
                    //  all fields that are not of given time type (T1...TN) - but they gave inner fields of given type (T)
                    isRecursive && field.Value is IMultiModelField)
                //  pick them up and send the as is ('as is' - means: they might be of type IField - and the first case (headed by || GetFields) will try to deal with this and return their inner fields, etc.    
                .SelectMany(field => field.Value.GetValues<T>(true));
        }

        /// <summary>
        /// Returns the models held by the model fields (and by their sub fields if isRecursive is true)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Model> GetInnerModels(bool isRecursive = false)
        {
            // With isRecursive, inner fields are walked too, so models held by nested model fields
            // are also included.
            foreach (KeyValuePair<string, IField> field in this.GetFields(isRecursive))
            {
                var singleModelField = field.Value as ISingleModelField;
                if (singleModelField != null)
                {
                    // A single-model field with no value yields null, so callers may receive null
                    // entries.
                    yield return singleModelField.Value;
                    continue;
                }

                var multiModelField = field.Value as IMultiModelField;
                if (multiModelField != null)
                {
                    foreach (Model model in multiModelField.Items)
                    {
                        yield return model;
                    }

                    continue;
                }
            }
        }

        /// <summary>
        /// Generic method to get all the fields of a given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<IField> GetFieldsOfType<T>(bool isRecursive = false)
        {
            // Matches on the field's Type exactly, so fields of a derived type are not returned.
            foreach (KeyValuePair<string, IField> fieldsPair in this.GetFields(isRecursive))
            {
                IField field = fieldsPair.Value;

                if (field.Type == typeof(T))
                {
                    yield return field;
                }
            }
        }
#endregion

        /// <summary>
        /// Custom model definitions take priority; only when none exists is the name looked up as a
        /// type in this class's assembly. Null means neither was found.
        /// </summary>
        public static IEnumerable<string> GetFields(string typeFullName)
        {
            var customModelFields = CustomModels.GetFieldNames(typeFullName);
            if (customModelFields != null)
                return customModelFields;

            var type = TryGetType(typeFullName);
            if (type != null)
            {
                return GetFields(type);
            }

            return null;
        }

        public static IEnumerable<string> GetFields(Type modelType)
        {
            var customModelName = CustomModels.GetCustomModelName(modelType);
            // Names of public IField-typed properties in reflection order, including any that
            // CreateProperties skipped.
            return GetFieldProperties(modelType).Select(p => p.Name);
        }

        /// <summary>
        /// Returns a type from Model by name.
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static Type GetType(string typeName)
        {
            // Searches the assembly containing this code for a type with this simple name, not the
            // full name, that carries ModelAttribute, possibly inherited. The first such type in
            // GetTypes order wins, and null means no match.
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            foreach (var t in executingAssembly.GetTypes())
            {
                if (t.Name == typeName && t.GetCustomAttributes(typeof(ModelAttribute), true).Length > 0)
                {
                    return t;
                }
            }
            return null;
        }

        private static Type TryGetType(string typeFullName)
        {
            // Needs the namespace-qualified name; a type outside Model's assembly gives null.
            var assembly = Assembly.GetAssembly(typeof(Model));
            return assembly.GetType(typeFullName);
        }

        public static Guid GetGuid(Type modelType)
        {
            // A null or non-Model type fails this test and throws.
            if (!typeof(Model).IsAssignableFrom(modelType))
                throw new ArgumentException("modelType");

            return modelType.GUID;
        }

        #region Helper methods

        /// <summary>
        /// Finds a field's key by reference identity, not equality, so two equal field instances
        /// are never confused; null when the field is not a top-level field of this model.
        /// </summary>
        public string GetFieldName(IField field)
        {
            foreach (var pair in GetFields())
            {
                if (object.ReferenceEquals(pair.Value, field))
                    return pair.Key;
            }

            return null;
        }

        /// <summary>
        /// Returns the position among this model's top-level fields of the given field, or of the
        /// multi-model field that ultimately contains it. For fields [Name, Items] and a field of a
        /// model stored in Items, the walk replaces the field with Items, whose owner is this
        /// model, and the result is 1.
        /// </summary>
        public int GetFieldIndex(IField field)
        {
            if (field == null)
                return -1;

            Model fieldOwner = field.Owner;
            while (fieldOwner != this)
            {
                if (fieldOwner == null)
                    return -1;

                // Only multi-model collections are climbed; a model held any other way, or not
                // held at all, ends the walk with -1.
                if (fieldOwner.ModelCollection != null && fieldOwner.ModelCollection is IMultiModelField)
                {
                    field = fieldOwner.ModelCollection as IMultiModelField;
                    fieldOwner = field.Owner;
                    continue;
                }

                return -1; // not found
            }

            int index = 0;
            foreach (var pair in GetFields())
            {
                if (object.ReferenceEquals(pair.Value, field))
                    return index;

                index++;
            }

            return -1;
        }

        #endregion

        /// <summary>
        /// First notifies listeners on this model. Then, when the owning collection is a field with
        /// an owner, it asks that owner to raise a change named after the field, and the chain
        /// repeats upward through each enclosing model.
        /// </summary>
        protected void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));

            var field = ModelCollection == null ? null : ModelCollection as IField;
            if (field != null && field.Owner != null)
                field.Owner.OnFieldChanged(field);
        }

        internal void OnFieldChanged(IField field)
        {
            // Resolved by reference among top-level fields; an unknown field stops the upward
            // propagation.
            var fieldName = GetFieldName(field);
            if (fieldName == null)
                return;

            OnPropertyChanged(fieldName);
        }

        #region Object's Members

        /// <summary>
        /// Lists only fields with content, for example 'Person {Name: Field(x), Age: Field(y)}'; a
        /// model without such fields prints 'Person {}'.
        /// </summary>
        public override string ToString()
        {
            var fields = new List<string>();
            foreach (var pair in GetFields())
            {
                var field = pair.Value;
                var fieldName = pair.Key;

                if (field != null && field.HasContent)
                {
                    fields.Add(String.Format("{0}: Field({1})", fieldName, field));
                }
            }

            return String.Format("{0} {{{1}}}", GetType().Name, String.Join(", ", fields.ToArray()));
        }


        public static IEnumerable<PropertyInfo> GetFieldProperties(Type t)
        {
            foreach (var pi in t.GetProperties())
            {
                // Selects public properties whose declared type can be assigned to IField, in the
                // order reflection returns them.
                if (typeof(IField).IsAssignableFrom(pi.PropertyType))
                    yield return pi;
            }
        }

        /// <summary>
        /// Two models are equal if they are of the same type and have the exact same fields
        /// </summary>
        /// <param name="other">other</param>
        /// <returns>true if equal</returns>
        public bool Equals(Model other)
        {
            // Requires the same concrete type, then compares each non-ignored field with the
            // same-named field of the other model.
            if (other.GetType() != GetType())
                return false;

            foreach (var pair in GetFields().Where(pair => !pair.Value.IgnoreCompare))
            {
                var ourField = pair.Value;
                // The same concrete type gives the same field names, so First finds the
                // counterpart; it throws if an override yields different names for two instances.
                var theirField = other.GetFields().First(f => f.Key == pair.Key).Value;

                // Object.Equals treats two null fields as equal and otherwise defers to the
                // field's own Equals.
                if (!Object.Equals(ourField, theirField))
                    return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            // The same reference is equal without comparing any fields; non-models and null are
            // unequal.
            if (ReferenceEquals(this, obj))
                return true;

            var otherModel = obj as Model;
            if (ReferenceEquals(otherModel, null))
                return false;

            if (otherModel.GetType() != GetType())
                return false;

            return Equals(otherModel);
        }

        public override int GetHashCode()
        {
            // Starts from the hash of the type name, so models of different types usually differ
            // even when their fields are identical.
            int initValue = (GetType().Name.GetHashCode());
            foreach (var pair in GetFields().Where(pair => !pair.Value.IgnoreCompare))
            {
                var field = pair.Value;
                if (field != null)
                {
                    // Multiplication binds tighter than XOR, so each step is ((33 * h) ^ keyHash)
                    // ^ fieldHash, and overflow wraps in the default unchecked context. Ignored
                    // fields are left out, matching Equals.
                    initValue = 33 * initValue ^ pair.Key.GetHashCode() ^ (field.GetHashCode());
                }
            }

            return initValue;
        }

        /// <summary>
        /// Disposes every top-level field; nested models are reached only if a field's own Dispose
        /// does so.
        /// </summary>
        public void Dispose()
        {
            foreach (var pair in GetFields())
            {
                IField field = pair.Value;
                field.Dispose();
            }
        }

        public static bool operator ==(Model left, Model right)
        {
            // Object.Equals makes two nulls equal and one null unequal before calling the
            // overridden Equals, so comparing against null never dereferences it.
            return Object.Equals(left, right);
        }

        public static bool operator !=(Model left, Model right)
        {
            return !Object.Equals(left, right);
        }

        #endregion


        public virtual SelectTypes SelectType
        {
            get { return SelectTypes.Field; }
        }

        public virtual string __repr__()
        {
            return ToString();
        }

        /// <summary>
        /// Orders by the ToString text using a culture-sensitive comparison; a null or non-model
        /// argument returns 1, placing this model after it.
        /// </summary>
        public int CompareTo(Object obj)
        {
            var otherModel = obj as Model;
            if (otherModel == null)
                return 1;

            return String.Compare(ToString(), otherModel.ToString());
        }

        /// <summary>
        /// Combines the hash of the unique simple fields with one inner key per non-empty model or
        /// multi field; InnerEntityKeys is assigned only when at least one inner key exists.
        /// </summary>
        public EntityKey GetEntityKey()
        {
            EntityKey key = GetSimpleFieldsKey();

            var innerKeys = GetComplexFieldsKeys();
            if (innerKeys.Count > 0)
                key.InnerEntityKeys = innerKeys;

            return key;
        }

        public bool EqualsByKey(EntityKey key)
        {
            // The Deleted state must match by its string form before any hashing is done.
            if (key.DeletedState != Deleted.ToString())
                return false;

            // Uses the same computation that builds a key's simple part, so identical unique
            // fields give the same hash.
            EntityKey mySimpleKey = GetSimpleFieldsKey();

            // compare simple keys
            if (mySimpleKey.HashCode != key.HashCode)
                return false;

            // compare complex     

            var myInnerKeys = new List<EntityKey>(GetComplexFieldsKeys());

            // Both sides must have the same number of inner keys; Count is read directly, so
            // key.InnerEntityKeys is expected to be non-null here.
            if(myInnerKeys.Count != key.InnerEntityKeys.Count)
                return false;

            // if both keys don't have innerEntityKeys - they are equal by key.
            if (myInnerKeys.Count == 0)
                return true;

            // Each given inner key is matched by field name, then by intact count, then by a
            // content check that depends on the field kind; a field of any other kind passes once
            // the count matches.
            foreach (EntityKey givenInnerKey in key.InnerEntityKeys)
            {
                // find the matching field and return it
                EntityKey myInnerKey = myInnerKeys.FirstOrDefault(k => k.FieldName == givenInnerKey.FieldName);
                if (myInnerKey == null)
                    return false;     

                // compare the field intactness count
                if (myInnerKey.CountIntacted != givenInnerKey.CountIntacted)
                    return false;

                var field = GetFieldByName(givenInnerKey.FieldName);
                var singleModelField = field as ISingleModelField;
                if (singleModelField != null)
                {
                    // An empty nested model never matches, even when the given key came from an
                    // empty one.
                    if (!singleModelField.Value.HasContent)
                    {
                        return false;
                    }

                    // sub-fields should be equal (or equal by key)
                    if(!singleModelField.Value.EqualsByKey(givenInnerKey)) 
                        return false; 
            
                    continue; 
                }

                var multiModelField = field as IMultiModelField;
                if (multiModelField != null)
                {
                    // A multi-model field matches when any of its items with content matches the
                    // given inner key, which was built from a single representative item.
                    bool collectionValuesEqual = false;

                    // go over all of our values
                    foreach (Model modelValue in multiModelField.Items.Where(i => i.HasContent))
                    {
                        // our value should be equal or equals by key
                        if (modelValue.EqualsByKey(givenInnerKey)) 
                        {
                            collectionValuesEqual = true; 
                            break;
                        }
                    }

                    // if did not find equal item - the keys differ
                    if (collectionValuesEqual == false) 
                        return false;

                    continue; 
                }

                var multiField = field as IMultiField;
                if (multiField != null)
                {
                    // A multi field matches when the hash of any non-null item's memory key, or of
                    // its bracketed formatted value when it has no source, equals the given inner
                    // key's hash.
                    bool collectionValuesEqual = false;
                    // go over all of our values
                    foreach (ISourceValuePair myItem in multiField.Items.Where(i => i != null))
                    {
                        // we assume that this hash was set up with the memory key.
                        // so let's create a key and check the match
                        uint hashCode;
                        if (myItem.Source != null)
                        {
                            hashCode = MurmurHash2.GetHashCode(GetMemoryKey(myItem.Source));
                        }
                        else
                        {
                            // The same '[value]' form that GetSimpleFieldsKey uses for a single
                            // field without a memory location.
                            string pseudoMemoryKey = String.Format("[{0}]", FormatFieldValue(myItem.Value));
                            hashCode = MurmurHash2.GetHashCode(pseudoMemoryKey);
                        }

                        if (hashCode == givenInnerKey.HashCode)
                        {
                            collectionValuesEqual = true;
                            break;
                        }
                    }

                    if (!collectionValuesEqual) 
                        return false;
                }

            }

            // Reached only when every given inner key found its match.
            return true;
        }

        /// <summary>
        /// Joins one token per unique field with content, in GetUniqueFields order, and hashes the
        /// text. A single field contributes its memory key, such as '[Heap:120(10)]', or '[value]'
        /// when it has no location; data and node fields contribute their memory key or
        /// '[name:field]'. Fields of other kinds add nothing, and reordering the fields changes the
        /// hash.
        /// </summary>
        public virtual EntityKey GetSimpleFieldsKey()
        {
            var pairs = new List<KeyValuePair<string, IField>>(GetUniqueFields());

            var strBuilder = new StringBuilder();

            foreach (var kvPair in pairs)
            {
                if (kvPair.Value.HasContent)
                {
                    var field = kvPair.Value;
                    var fieldName = kvPair.Key;

                    var singleField = field as ISingleField;
                    if (singleField != null)
                    {
                        // append only if one of them is not empty -- we want to preserve the type with the field type and priority (with enforce)
                        var source = GetMemoryKey(singleField.Source);
                        if (!string.IsNullOrEmpty(source))
                        {
                            strBuilder.Append(source);
                        }
                        else
                        {
                            var value = FormatFieldValue(singleField.Value);
                            strBuilder.AppendFormat("[{0}]", value);
                        }
                    }
                    else
                    {

                        var dataField = kvPair.Value as DataField;
                        if (dataField != null)
                        {
                            // append only if one of them is not empty -- we want to preserve the type with the field type and priority (with enforce)
                            var source = GetMemoryKey(dataField.Source);
                            if (!string.IsNullOrEmpty(source))
                            {
                                strBuilder.Append(source);
                            }
                            else
                                strBuilder.AppendFormat("[{0}:{1}]", fieldName, dataField);
                        }
                        else
                        {
                            var nodeField = kvPair.Value as NodeField;
                            if (nodeField != null)
                            {
                                // append only if one of them is not empty -- we want to preserve the type with the field type and priority (with enforce)
                                var source = GetMemoryKey(nodeField.Source);
                                if (!string.IsNullOrEmpty(source))
                                {
                                    strBuilder.Append(source);
                                }
                                else
                                    strBuilder.AppendFormat("[{0}:{1}]", fieldName, nodeField);
                            }
                        }
                    }
                }
            }

            string keyString = strBuilder.ToString();
            // MurmurHash2 gives a 32-bit unsigned hash, so different key texts can still collide.
            uint hashOfUnusedValues = MurmurHash2.GetHashCode(keyString);

            // Carries the Deleted string and the carved flag alongside the hash; GetEntityKey adds
            // the inner keys.
            return new EntityKey(this, Deleted.ToString(), null, IsCarved) { HashCode = hashOfUnusedValues };
        }

        /// <summary>
        /// Builds one inner key for each unique field with content that holds models or multiple
        /// values. Each key is named after its field and carries an intact count, which EqualsByKey
        /// compares first.
        /// </summary>
        public virtual List<EntityKey> GetComplexFieldsKeys()
        {
            var pairs = new List<KeyValuePair<string, IField>>(GetUniqueFields());
            var complexKeys = new List<EntityKey>();

            foreach (var kvPair in pairs)
            {
                if (kvPair.Value.HasContent)
                {
                    var field = kvPair.Value;
                    var fieldName = kvPair.Key;

                    // a. single model field
                    var singleModelField = field as ISingleModelField;
                    if (singleModelField != null)
                    {
                        Model innerModel = singleModelField.Value;

                
                        // The nested model's full key, including its own inner keys, so nested
                        // levels are compared recursively.
                        var simpleKey = innerModel.GetEntityKey();
                        simpleKey.FieldName = fieldName;
                        // 1 when the nested model is intact, otherwise 0.
                        simpleKey.CountIntacted = innerModel.Deleted == Files.DeletedState.Intact ? 1 : 0;

                        complexKeys.Add(simpleKey);
                        continue;
                    }

                    // b. multi model field
                    var multiModelField = field as IMultiModelField;
                    if (multiModelField != null)
                    {
                        // The representative item is the first intact one, falling back to the
                        // first with content; if neither exists, the field adds no key.
                        Model innerModel = multiModelField
                            .Items.FirstOrDefault(m => m.Deleted == Files.DeletedState.Intact) ??
                                           multiModelField.Items.FirstOrDefault(m => m.HasContent);
                        if(innerModel != null)
                        {
                            var simpleKey = innerModel.GetEntityKey();
                            simpleKey.FieldName = fieldName;
                            // Counts intact items across the whole list, not just those with
                            // content.
                            simpleKey.CountIntacted = multiModelField.Items.Count(m => m.Deleted == Files.DeletedState.Intact);

                            complexKeys.Add(simpleKey);
                        }

                        continue;
                    }

                    // c. multi field
                    var multiField = field as IMultiField;
                    if (multiField != null && multiField.HasContent)
                    {
                        // Represented by its first item with a non-null value, with the number of
                        // such items as the intact count.
                        var item = multiField.Items.FirstOrDefault(p => p.Value != null);
                        if (item != null)
                        {
                            var simpleKey = item.GetEntityKey();
                            simpleKey.FieldName = fieldName;
                            simpleKey.CountIntacted = multiField.Items.Count(p => p.Value != null);
                            complexKeys.Add(simpleKey);
                        }
                    }
                }
            }

            return complexKeys;
        }

        /// <summary>
        /// Follows the first chunk's base stream down through nested ranges until a memory node is
        /// found, then formats the node name, an offset and the first chunk's length in hex. With
        /// b0.Offset 0x100, c0.Offset 0x20 and length 0x10 under a node named Heap, the key is
        /// '[Heap:120(10)]'. Only the first chunk is used, so ranges that share it share a key.
        /// </summary>
        public static string GetMemoryKey(MemoryRange source)
        {
            // No range, or a range with no chunks, yields null; the key builders then fall back to
            // the formatted value.
            if (source == null)
                return null;

            if (source.ChunkCount == 0)
                return null;

            var c0 = source.Chunks.First();
            var b0 = c0;
            MemoryRange bn = b0.BaseStream as MemoryRange;
            bool isNode = bn is MemoryNode;
            while (!isNode)
            {
                // A base stream that is not a range, or an empty range, ends the walk with null.
                if (bn == null || bn.ChunkCount == 0)
                    return null;

                b0 = bn.Chunks.First();
                bn = b0.BaseStream as MemoryRange;

                if (bn == null)
                    return null;

                isNode = bn is MemoryNode;
            }

            var memBuid = new StringBuilder();
            memBuid.Append('[');
            memBuid.AppendFormat("{0}:", ((MemoryNode)bn).Name);
            // The X format gives uppercase hex digits without a prefix.
            memBuid.AppendFormat(new CultureInfo("en-US"), "{0:X}", b0.Offset + c0.Offset);
            memBuid.AppendFormat(new CultureInfo("en-US"), "({0:X})", c0.Length);
            memBuid.Append(']');

            return memBuid.ToString();
        }

        /// <summary>
        /// Gives a stable text form of a field value for key building: null becomes an empty
        /// string, date and time types use fixed formats, and anything else uses ToString. Results
        /// longer than 150 characters keep only the first 150.
        /// </summary>
        public static string FormatFieldValue(object value)
        {
            string strValue = string.Empty;
            // object null can come as the Value from ISingleField or items in IMultiField
            if (value == null)
                return strValue;

            var type = value.GetType();
            // Dispatches on the simple name of the runtime type rather than on the type itself.
            switch (type.Name)
            {
                case "DateTimeOffset":
                    // The round-trip format keeps the offset and full precision.
                    strValue = ((DateTimeOffset)value).ToString("o");
                    break;
                case "TimeStamp":
                    // A TimeStamp contributes its original text rather than a reformatted value.
                    strValue = ((TimeStamp)value).OriginalValueString;
                    break;
                case "TimeSpan":
                case "TimeSpan?":
                    // The constant format does not depend on culture.
                    strValue = ((TimeSpan)value).ToString("c");
                    break;
                case "DateTime":
                    // A fixed day-month-year pattern with the invariant culture, so the key text
                    // does not vary with the machine's locale; fractions of a second are dropped.
                    strValue = ((DateTime)value).ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    break;
                default:
                    strValue = value.ToString();
                    break;
            }

            // Two values that share their first 150 characters format the same after this cut.
            if (strValue.Length > 150)
                strValue = strValue.Substring(0, 150);

            return strValue;
        }
     }
}
