/*
 * Presents a DataFileItem as an IDocument. Name comes from the item and Guid from the item's node.
 * Open passes the wrapper to DocumentService together with the project-state Guid reached through
 * the node. Any property change on the item is raised as NameChanged, and that subscription stays
 * in place until Dispose removes it.
 */
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.Media;
using WPFComponents.Core;
using WPFComponents.Services.Document;

namespace WPFComponents.DataBinding.DataFiles
{
    internal class DataFileItemDocumentWrapper : IDocument
    {
        private readonly DataFileItem _item;

        public DataFileItemDocumentWrapper(DataFileItem item)
        {
            _item = item;
            // From here the item holds a reference to this wrapper until Dispose unsubscribes.
            _item.PropertyChanged += ItemOnPropertyChanged;
        }
        /// <summary>
        /// The property name is not checked, so any change on the item raises NameChanged.
        /// </summary>
        private void ItemOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            OnNameChanged(EventArgs.Empty);
        }


        #region IDocument Members

        public event EventHandler NameChanged;

        public void OnNameChanged(EventArgs e)
        {
            var handler = NameChanged;
            if (handler != null)
                handler(this, e);
        }

        public string Name
        {
            get { return _item.Name; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _item.PropertyChanged -= ItemOnPropertyChanged;
        }
        #endregion

        #region IOpenable Members

        public void Open()
        {
            DocumentService.Open(this, _item.Node.FileSystem.DataStore.ProjectState.Guid);
        }

        #endregion


        /// <summary>
        /// displayMethod is ignored; every call returns the item's DataContent as it is.
        /// </summary>
        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return _item.DataContent;
        }


        #region INamed Members

        /// <summary>
        /// The Guid belongs to the item's node, not to the item itself.
        /// </summary>
        public Guid Guid
        {
            get { return _item.Node.Guid; }
        }

        #endregion
    }
}
