/*
 * Feeds a data content's MetaData into the metadata properties view and keeps it current. On
 * SetData, Display swaps in the new MetaData, builds a PropertyStore with one Property per field
 * name and passes it to the view content. _propertiesDictionary links each followed field to its
 * Property, so a field change updates that Property in place, while any change to the collection
 * rebuilds the whole store. Both handlers run their work on the workspace thread.
 * UnregisterEvents, called by the view content when it is disposed, detaches them.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Common.Resources;
using Components.PropertiesView.Model;
using Data.Core;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Services.JumpService;
using WPFComponents.Core;
using WPFComponents.Workspace;
using Property = Components.PropertiesView.Model.Property;

namespace WPFComponents.DataDisplay.PropertiesView
{
    [DataDisplayer(typeof(MetaDataDisplayViewContent), 5.0d, "MetaData")]
    internal class MetaDataDataDisplayController : AbstractController<MetaDataDisplayViewContent>, IDataDisplayer
    {
        /// <summary>
        /// Holds only fields that produced a Property; a field whose name repeats an earlier one is
        /// neither stored here nor subscribed.
        /// </summary>
        private readonly Dictionary<MetaDataField, Property> _propertiesDictionary = new Dictionary<MetaDataField, Property>();
        


        private MetaData _metaData;

        private PropertyStore _propertyStore;

        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            // On SetData the handlers of the previous data are detached and the lookup is cleared.
            if (displayMethod == DisplayMethod.SetData)
            {
                // Detaching from the old MetaData first stops it from updating this view after it
                // is replaced.
                if (_metaData != null)
                {
                    _metaData.CollectionChanged -= MetaDataCollectionChanged;
                }
                DetachFields();
                _metaData = dataContent.Data as MetaData;

                if (_metaData != null)
                {
                    _metaData.CollectionChanged += MetaDataCollectionChanged;
                    SetPropertyStore(_metaData);
                    ViewContent.Title = ResourceService.GetString("GlobalFileInfo");
                }

                // The view is only given a store with at least one property, and ContentSet
                // becomes true only then.
                if (_propertyStore != null && _propertyStore.Properties.Count > 0)
                {
                    ViewContent.SetProperties(_propertyStore);
                    ContentSet = true;
                }
            }
        }

        /// <summary>
        /// Detaches the handler from every followed field and empties the lookup.
        /// </summary>
        private void DetachFields()
        {
            foreach (MetaDataField field in _propertiesDictionary.Keys)
            {
                field.PropertyChanged -= FieldPropertyChanged;
            }
            _propertiesDictionary.Clear();
        }

        private void SetPropertyStore(MetaData metaData)
        {
            // The old store's list is emptied before a new store replaces it.
            if (_propertyStore != null)
            { _propertyStore.Properties.Clear();}
            _propertyStore = new PropertyStore();
            foreach (var field in metaData)
            {
                // Names are unique in the store: with fields A, B and a second A, two properties
                // are made, and the second A's later changes never reach the view.
                if (!_propertyStore.Properties.Any(p => p.Name == field.Name))
                {
                    var property = new Property(field.Name, field.LocalizedGroup, field.Value);
                    _propertyStore.Properties.Add(property);
                    field.PropertyChanged += FieldPropertyChanged;
                    _propertiesDictionary.Add(field, property);
                }
            }
        }

        private void FieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                // Field events may come from another thread; the call is re-posted through
                // WorkspaceManager, and the update below runs only on that repeat.
                WorkspaceManager.SafeThreadCall(FieldPropertyChanged, sender, e);
                return;
            }
            var field = sender as MetaDataField;
            Property property;
            if (field != null && _propertiesDictionary.TryGetValue(field, out property))
            {
                property.Category = field.LocalizedGroup;
                property.Name = field.Name;
                property.Value = field.Value;
            }
        }

        private void MetaDataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(MetaDataCollectionChanged, sender, e);
                return;
            }
            var metaData = sender as MetaData;
            if (metaData != null)
            {
			    DetachFields();
                // Any collection change, whatever its action, detaches all fields and rebuilds the
                // store before rebinding the view.
                SetPropertyStore(metaData);
                ViewContent.SetProperties(_propertyStore);
            }
        }
        internal void UnregisterEvents()
        {
            if (_metaData != null)
            {
                _metaData.CollectionChanged -= MetaDataCollectionChanged;
                // Walks the current MetaData fields rather than _propertiesDictionary, so the
                // dictionary keeps its entries.
                foreach (MetaDataField field in _metaData)
                {
                    field.PropertyChanged -= FieldPropertyChanged;
                }
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            // Every content is accepted, whatever its type or display method.
            return TryJumpResultArgs.Ok;
        }
    }
}
