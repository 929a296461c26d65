/*
 * Presents a Model to the views as a dictionary of field view-models keyed by field name. The
 * dictionary is built lazily the first time Fields, or any member that reads it, is used. Load
 * builds the fields and jump targets under a lock behind a volatile ready flag. Unload tears them
 * down so a later Fields read rebuilds them, and Dispose clears them and drops the model. Field
 * type lookup, search and value retrieval for the advanced filter read the model's own fields
 * directly, with a bookmark-note special case. GetFieldsToTranslate walks nested model view-models
 * so each translatable object gets its own list of name and text pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Data;
using Data.Core;
using Data.Fields;
using Data.Models;
using Services.JumpService;
using Services.Translation;
using Utils;
using WPFComponents.VMCustomSort;
using Utils.Search;
using Logic.DataContent;
using ViewModels;

namespace WPFComponents.ModelPresenter
{
    /// <summary>
    /// Model ViewModel class
    /// </summary>
    [CustomSort(typeof(ModelVMCustomSort))]
    public class ModelVM : PAItemVM
    {
        #region private fields       
        /// <summary>
        /// Serializes Load, Unload and the field teardown in Dispose. Monitor locks are re-entrant,
        /// and Load depends on that.
        /// </summary>
        private readonly object _initializationLock = new object();       
        /// <summary>
        /// Read outside the lock as a fast path, which is why it is volatile. It is set only once
        /// fields and jump targets are fully built.
        /// </summary>
        private volatile bool _fieldsReady;
        private string _localizedTypeName;
        private SilentDictionary<string, FieldVM> _fields;
        #endregion

        #region ctor.
        public ModelVM(Model model, int index)
            : this(model)
        {
            this.Index = index;
        }

        public ModelVM(Model model)
            : base(model)
        {
            this.Data = model;
            // Starts empty; the field view-models are not created until Load runs.
            this.Fields = new SilentDictionary<string, FieldVM>();
        }
        #endregion

        public Model Data { get; private set; }
               
        public SilentDictionary<string, FieldVM> Fields
        {
            get 
            {
                // Every read calls Load, so touching Fields is what builds the field view-models.
                Load();

                return _fields;
            }
            private set
            {
                _fields = value;
            }
        }

        #region IDisposable implementation
        protected bool IsDisposed { get; set; }
        #endregion

        public string LocalizedTypeName
        {
            get
            {
                // The plural name is cached once found. A null or empty lookup result is retried
                // on the next read.
                if (String.IsNullOrEmpty(this._localizedTypeName) 
                    && this.Data != null)
                {
                    this._localizedTypeName = ViewModelService.GetPluralName(this.Data.GetType());
                }

                return this._localizedTypeName;
            }
        }

        public string DataTypeName
        {
            get
            {
                if (this.Data != null)
                {
                    return this.Data.GetType().Name;
                }
                return string.Empty;
            }
        }

        public bool IsEmpty
        {
            // Reading this also forces Load. A model with no fields counts as empty.
            get { return Fields.Count == 0; }
        }

        /// <summary>
        /// returns true when at least one model field is being translated. <see cref="FieldVM.IsTranslated"/>
        /// </summary>
        public override bool IsTranslated
        {
            get
            {
                return this.Fields.Any(f => f.Value != null && f.Value.IsTranslated);
            }
        }

        /// <summary>
        /// returns true when at least one model field is displaying translated content. <see cref="FieldVM.IsCurrentlyTranslated"/>
        /// </summary>
        public override bool IsCurrentlyTranslated
        {
            get
            {
                return this.Fields.Any(f => f.Value != null && f.Value.IsCurrentlyTranslated);
            }
        }

        public override void Load()
        {
            if (_fieldsReady)
                return;

            lock (_initializationLock)
            {
                // The flag is raised before building because InitializeFields reads Fields, whose
                // getter re-enters Load on the same thread. The re-entrant lock lets that call in,
                // and this check makes it return instead of recursing.
                if (_isInitialized)
                    return;

                _isInitialized = true;
                
                this.InitializeFields();
                this.InitializeJumpTargets();
                // Set only after both steps, so a thread passing the lock-free check never sees
                // half-built fields.
                _fieldsReady = true;
                
                // Tells bindings once, after building, that Fields and IsEmpty now hold content.
                OnPropertyChanged("Fields");
                OnPropertyChanged("IsEmpty");
            }
        }

        public override void Unload()
        {
            // Checked outside the lock and again inside it, so concurrent Unload calls clear the
            // fields only once.
            if (!_isInitialized)
                return;

            lock (_initializationLock)
            {
                if (!_isInitialized)
                    return;

                foreach (var field in this.Fields.Values)
                {
                    if (field != null)
                        field.Dispose();
                }
                this._fields.Clear();               
                this._jumpTargets.Clear();

                // Resetting both flags lets the next Fields read rebuild everything from the
                // model.
                _fieldsReady = false;
                _isInitialized = false;
            }
        }

        public virtual Type GetFieldType(string fieldName)
        {
            // Model fields take priority; only a name with no such field reaches the BookmarkNote
            // case.
            var field = this.Data.GetFieldByName(fieldName);
            
            if (field != null)
                return field.Type;

            // The bookmark note is not modelled as a field
            if (fieldName == "BookmarkNote")
                return typeof(string);

            // Any other unknown name is an error for the advanced filter.
            throw new NotSupportedException("Advanced filter error: No handler for field name: " + fieldName);
        }

        public virtual bool Search(string fieldName, string term)
        {
            var field = this.Data.GetFieldByName(fieldName);

            // A model field matches when it reports at least one hit for the term. Without such a
            // field, a bookmark note matches case-insensitively anywhere in the bookmark text, but
            // only on a bookmarked item.
            if (field != null)            
                return field.Search(new SearchTerm(term)).Any();

            // The bookmark note is not modelled as a field
            if (fieldName == "BookmarkNote")
                return this.IsBookmarked  && this.Bookmark.Format.IndexOf(term, StringComparison.OrdinalIgnoreCase) != -1;

            // Any other name is an error.
            throw new NotSupportedException("Advanced filter error: No handler for field name: " + fieldName);
        }
       
        public virtual IEnumerable<T> GetValues<T>(string fieldName)
        {
            var field = this.Data.GetFieldByName(fieldName);

            // Unlike GetFieldType and Search, this has no BookmarkNote case, so that name throws.
            if (field != null)
                return field.GetValues<T>(true);

            throw new NotSupportedException("Advanced filter error: No handler for field name: " + fieldName);
        }

        protected virtual void InitializeFields()
        {
            if (this.Data != null)
            {
                // Disposes the previous field view-models before the dictionary is refilled from
                // the model.
                this.ClearFields();
                foreach (var item in this.Data.GetFields())
                {
                    // Creates one view-model per model field, keyed by the model's field name.
                    InitializeField(item.Key, item.Value);
                }
            }            
        }              

        protected override void InitializeJumpTargets()
        {
            if (this.Data == null)
                return;

            // Clear old objects
            this._jumpTargets.Clear();

            // Create timeline jump target
            var timeModel = this.Data as TimeLineModel;
            // A timeline target is added only for time models. A source target is added only for
            // items created in the source-event context, and existing-location targets in every
            // context except the location right pane.
            if (timeModel != null && timeModel.IsTimeModel)
                this._jumpTargets.Add(new JumpTarget(this.Data, JumpTargetType.TimeLine));

            // Create source jump target
            if (CreationContext == CreationContext.SourceEventVm)
                this._jumpTargets.Add(new JumpTarget(this.Data, JumpTargetType.Source));

            // Create existed locations jump targets
            if (CreationContext != CreationContext.LocationRightPane)
                this.AddExistedJumpTargets();
        }

        protected void ClearFields()
        {
            // Each field view-model is disposed before the dictionary is emptied. Reading Fields
            // here goes through Load.
            if (this.Fields != null)
            {
                foreach (var item in this.Fields.Values)
                {
                    if (item != null)
                        item.Dispose();
                }
                this.Fields.Clear();
            }
        }

        protected virtual void InitializeField(string fieldName, IField field)
        {
            // The checks run from most to least specific. A field implementing several of these
            // interfaces takes the first match, and anything else becomes a plain FieldVM.
            if (field is IMultiModelField)
            {
                Fields.Add(fieldName, new ModelsFieldVM(fieldName, field as IMultiModelField));
                return;
            }

            if (field is ISingleModelField)
            {
                Fields.Add(fieldName, new ModelFieldVM(fieldName, field as ISingleModelField));
                return;
            }

            if (field is IMultiField)
            {
                Fields.Add(fieldName, new MultiFieldVM(fieldName, field as IMultiField));
                return;
            }

            Fields.Add(fieldName, new FieldVM(fieldName, field));                     
        }

        private SelectedModelFieldVM GetSelectedField(FieldVM fieldVM, string value, Data.Memory.MemoryRange source)
        {
            SelectedModelFieldVM selected = fieldVM.GetSelectedField(value, source);
            if (selected != null)
            {
                // The owner is filled in only when the field view-model left it unset, so an owner
                // set further down is kept.
                if (selected.FieldOwner == null)
                    selected.FieldOwner = this;

                return selected;
            }
            return null;
        }

        /// <summary>
        /// Single-value fields are tried first, in dictionary order. Collection fields are set
        /// aside and searched afterwards, and the first non-null selection wins.
        /// </summary>
        public SelectedModelFieldVM GetSelected(string value, Data.Memory.MemoryRange source)
        {
            SelectedModelFieldVM selected = null;
            List<FieldVM> collectionFields = new List<FieldVM>();

            foreach (var kv in Fields)
            {
                if (kv.Value != null)
                {
                    if (kv.Value.Instance is ISingleField)
                    {
                        selected = GetSelectedField(kv.Value, value, source);
                        if (selected != null)
                            return selected;
                    }
                    else
                    {
                        collectionFields.Add(kv.Value);
                    }
                }
            }

            //We moved collection related properties to the end of the list in order
            //to select the items of the strand that is most related to the owner
            foreach (var fieldVM in collectionFields)
            {
                selected = fieldVM.GetSelectedField(value, source);
                if (selected != null)
                {
                    if(selected.FieldOwner == null)
                        selected.FieldOwner = this;
                    return selected;
                }
            }

            return null;
        }

        public void Refresh()
        {
            // An empty property name tells WPF bindings that every property changed. Each field
            // view-model is then refreshed too.
            OnPropertyChanged(String.Empty);

            foreach (var fieldVM in Fields)
            {
                if(fieldVM.Value != null)
                    fieldVM.Value.Refresh();
            }
        }

        public string AsString
        {
            get
            {
                // Returns ToString, so a subclass override, such as a chat view-model's format,
                // shows here too.
                return this.ToString();
            }
        }

        public override string ToString()
        {
            return this.Data != null ? this.Data.ToString() : string.Empty;
        }
     
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // The model reference is dropped first. Fields are cleared under the lock only
                    // when they were built, and Fields is then null.
                    this.Data = null;

                    lock (_initializationLock)
                    {
                        if (_isInitialized)
                        {
                            ClearFields();
                            this.Fields = null;
                        }
                    }

                    base.Dispose(true);
                }
            }
        }

        public virtual bool Filter(string filterTerm)
        {
            // A bookmark whose text contains the whole term, matched case-sensitively, passes
            // without checking any fields.
            if (IsBookmarked && Bookmark.Format.Contains(filterTerm))
                return true;

            // Splitting only works for an AND connection.
            var terms = filterTerm.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var fields = Data.GetFields();
            // Every space-separated term must match some field, not necessarily the same one. For
            // example, "john 42" needs one field matching "john" and one matching "42". An empty
            // or all-space term yields no terms and passes.
            return terms.All(t => fields.Any(f => f.Value.Search(new SearchTerm(t)).Any()));
        }

        public override void RaiseTranslationChanged()
        {
            base.RaiseTranslationChanged();

            // Refreshing after the base notification lets bindings pick up the switched field
            // content.
            this.Refresh();
        }

        public override bool ShouldTranslate()
        {
            return TranslationService.ShouldTranslate(this.DataTypeName);
        }

        public override Dictionary<ITranslatable, List<KeyValuePair<string, string>>> GetFieldsToTranslate()
        {
            // Keys are ITranslatable objects: this item plus any nested model view-models, each
            // mapped to its own field name and text pairs. Dictionary.Add throws if the same
            // object is reached twice.
            Dictionary<ITranslatable, List<KeyValuePair<string, string>>> itemsToTranslate = new Dictionary<ITranslatable, List<KeyValuePair<string, string>>>();
            List<KeyValuePair<string, string>> fieldNames = new List<KeyValuePair<string, string>>();
            foreach (var field in this.Fields)
            {
                // Pseudo field. Should not be translated
                if ("TL_Description" == field.Key)
                    continue;

                var modelsFieldVm = field.Value as ModelsFieldVM;
                if (modelsFieldVm != null)
                {
                    // Each item of a multi-model field adds its own entries, which are merged into
                    // the result.
                    foreach (var item in modelsFieldVm.Items)
                    {                        
                        var dic = item.GetFieldsToTranslate();
                        foreach (var keyValue in dic)
                        {
                            itemsToTranslate.Add(keyValue.Key, keyValue.Value);
                        }
                    }
                    continue;
                }

                var multiFieldVm = field.Value as MultiFieldVM;
                if (multiFieldVm != null)
                {                   
                    // Only runs when this field is configured for translation. Its items get
                    // indexed names built with counters 1, 2, 3 and so on.
                    if (TranslationService.ShouldTranslate(this.DataTypeName, field.Key))
                    {
                        int counter = 1;
                        foreach (var item in multiFieldVm.Items)
                        {
                            fieldNames.Add(new KeyValuePair<string, string>(TranslationService.GenerateOneBasedIndexedName(field.Key, counter++),
                                item.Instance.ToString()));
                        }
                    }
                    continue;
                }

                var modelFieldVm = field.Value as ModelFieldVM;
                if (modelFieldVm != null)
                {
                    // A single nested model is handled recursively in the same way.
                    var dic = modelFieldVm.ModelVM.GetFieldsToTranslate();
                    foreach (var pair in dic)
                    {
                        itemsToTranslate.Add(pair.Key, pair.Value);
                    }
                    continue;
                }
                if (field.Value != null)
                {
                    var singleField = field.Value.Instance as ISingleField;
                    if (singleField != null)
                    {
                        // Plain single fields are added under their own key when configured for
                        // translation; other field kinds are skipped.
                        if (TranslationService.ShouldTranslate(this.DataTypeName, field.Key))
                            fieldNames.Add(new KeyValuePair<string, string>(field.Key, field.Value.Instance.ToString()));
                    }
                }
            }

            // If any values found to translate, add them
            if (fieldNames.Count > 0)
                itemsToTranslate.Add(this, fieldNames);

            // This item is a key only if it contributed at least one field of its own. Nested
            // entries are present either way.
            return itemsToTranslate;
        }       
    }
}
