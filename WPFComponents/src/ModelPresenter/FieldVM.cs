/*
 * Wraps a single data field for WPF binding and exposes its value, its translation state and its
 * selection state. When the field reports a change to "Value", a property-changed notification for
 * all properties is raised. Translation data is looked up in TranslationService by the owner's id,
 * together with this view model's Name or the field's name. Dispose detaches the handler from the
 * field and clears Instance. Dispose should be called once the view model is no longer shown,
 * because the field's event holds a reference to it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Data;
using Data.Fields;
using Data.Memory;
using Services.Translation;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.ModelPresenter
{
    public class FieldVM : BaseVM, IComparable, IComparable<FieldVM>, IDisposable
    {
        /// <summary>
        /// A null field is allowed and simply skips the subscription. A non-null field must
        /// implement INotifyPropertyChanged, or the cast throws InvalidCastException.
        /// </summary>
        public FieldVM(string name, IField field)
        {
            Name = name;
            Instance = field;
            if (field != null)
            {
                ((INotifyPropertyChanged)field).PropertyChanged += FieldPropertyChanged;
            }
        }

        private void FieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Other property names from the field are ignored, so only value changes cause a
                // full rebinding.
                Refresh();
            }
        }

        protected string Name { get; set; }

        public IField Instance { get; private set; }

        public virtual void Refresh()
        {
            // An empty property name tells WPF bindings that every property of this object may
            // have changed.
            OnPropertyChanged(string.Empty);
        }

        public virtual CultureInfo OriginalLanguage
        {
            get
            {
                TranslationData translation = TranslationService.GetTranslationData(Instance.Owner.Id, Name);
                // This is a reference comparison. The method returns null both when there is no
                // translation and when the source language is the invariant culture instance.
                if (translation != null && !ReferenceEquals(translation.SourceLanguage, CultureInfo.InvariantCulture))
                {
                    return translation.SourceLanguage;
                }
                return null;
            }
        }

        public virtual bool IsTranslated
        {
            get
            {
                TranslationData translation = TranslationService.GetTranslationData(Instance.Owner.Id, Name);
                return translation != null && translation.IsTranslated;
            }
        }

        public virtual bool IsCurrentlyTranslated
        {
            get
            {
                // An item-level record that is missing, or that is set to ShowOriginal, makes this
                // false even when a translation exists.
                if (!IsTranslated)
                {
                    return false;
                }
                ItemTranslationData itemTranslation = TranslationService.GetItemTranslationData(Instance.Owner.Id);
                return itemTranslation != null && !itemTranslation.ShowOriginal;
            }
        }

        public virtual object OriginalValue
        {
            get
            {
                ISingleField singleField = Instance as ISingleField;
                if (singleField != null)
                {
                    // This is the raw source value, never the translated text. Fields that are not
                    // single fields fall back to their string form.
                    return ((IReadOnlySourceValuePair)singleField).Value;
                }
                return Instance.ToString();
            }
        }

        public virtual object InstanceValue
        {
            get { return GetInstanceValue(Instance as ISingleField); }
        }

        /// <summary>
        /// The translated text is returned only when three things hold: the owner's item data
        /// exists, that item data is not set to ShowOriginal, and the field's translation
        /// IsTranslated. Otherwise the raw Value is returned. A null field, or one without content,
        /// gives null.
        /// </summary>
        public static object GetInstanceValue(ISingleField field, string fieldName = null)
        {
            if (field != null && ((IField)field).HasContent)
            {
                IField baseField = field;
                ItemTranslationData itemTranslation = TranslationService.GetItemTranslationData(baseField.Owner.Id);
                if (itemTranslation != null && !itemTranslation.ShowOriginal)
                {
                    // A given fieldName takes precedence. Without one, the name comes from the
                    // owner through GetFieldName.
                    TranslationData translation = TranslationService.GetTranslationData(baseField.Owner.Id, fieldName ?? baseField.Owner.GetFieldName(baseField));
                    if (translation != null && translation.IsTranslated)
                    {
                        return translation.TranslatedText;
                    }
                }
                return ((IReadOnlySourceValuePair)field).Value;
            }
            return null;
        }

        public virtual bool IsEmpty
        {
            get { return Instance == null || !Instance.HasContent; }
        }

        private bool _isSelected;

        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// A non-null source takes precedence and matches only the very same MemoryRange instance.
        /// Only without a source is value compared, culture-sensitively and case-sensitively, to
        /// the field's string form. A null or empty value never matches.
        /// </summary>
        public virtual SelectedModelFieldVM GetSelectedField(string value, MemoryRange source)
        {
            ISingleField singleField = Instance as ISingleField;
            if (singleField != null)
            {
                if (source != null)
                {
                    if (ReferenceEquals(((IReadOnlySourceValuePair)singleField).Source, source))
                    {
                        return new SelectedModelFieldVM { Field = this };
                    }
                }
                else if (!string.IsNullOrEmpty(value) && string.Compare(value, singleField.ToString()) == 0)
                {
                    return new SelectedModelFieldVM { Field = this };
                }
            }
            return null;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as FieldVM);
        }

        /// <summary>
        /// A null other returns -1, which places this item first. Otherwise the result comes from
        /// comparing the two Instances, which must implement IComparable.
        /// </summary>
        public int CompareTo(FieldVM other)
        {
            if (other == null)
            {
                return -1;
            }
            return ((IComparable)Instance).CompareTo(other.Instance);
        }

        public override string ToString()
        {
            if (Instance != null)
            {
                // InstanceValue is used here, so the text shows the translation whenever one is
                // active.
                object value = InstanceValue;
                if (value != null)
                {
                    return value.ToString();
                }
            }
            return string.Empty;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                // Cleanup runs only on the disposing path. IsDisposed is set only there, so a call
                // with false does nothing and allows a later full dispose.
                if (disposing)
                {
                    if (Instance != null)
                    {
                        ((INotifyPropertyChanged)Instance).PropertyChanged -= FieldPropertyChanged;
                    }
                    Instance = null;
                    IsDisposed = true;
                }
            }
        }
    }
}
