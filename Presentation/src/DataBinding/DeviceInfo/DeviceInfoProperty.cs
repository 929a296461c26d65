/*
 * Mirrors a MetaDataField as a row in a properties view. The constructor copies the field's name,
 * group and value, marks deleted fields, and reads the check state from the report exclusion
 * manager. Later field changes are pushed into the row on the UI thread. Toggling the check box
 * writes the exclusion back, clicking appends the field's data as hex to the owner's document, and
 * Dispose removes the subscription.
 */
using System;
using System.ComponentModel;
using Components.PropertiesView.Model;
using Data.Device;
using Logic.Services.Reports;
using Zalvetor.Common.Services.Infrastructure;
using Data.Core;
using Presentation.Services.Document;
using Presentation.DataControllers;
using Infrastructure;
using Data.Files;
using Presentation.Workspace;


namespace Presentation.DataBinding.DeviceInfo
{
    /// <summary>
    /// Manages a device info property.
    /// </summary>
    class DeviceInfoProperty : Property
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceInfoProperty(MetaDataField metaDataField)
            : base(metaDataField.Name, metaDataField.Group, metaDataField.Value)
        {
            // The field's event holds this row until Dispose unsubscribes.
            MetaDataField = metaDataField;
            MetaDataField.PropertyChanged += OnMetaDataFieldPropertyChanged;

            if (metaDataField.Deleted == DeletedState.Deleted)
            {
                Attributes = PropertyAttributes.Deleted;
            }

            // Checked means the field is excluded from the report; the backing field is set
            // directly instead of through CheckState.
            _checkState = ServiceManager.Get<ReportService>().ExclusionManager.IsExcluded(MetaDataField) ? PropertyCheckBoxState.Checked : PropertyCheckBoxState.Unchecked;
        }

        /// <summary>
        /// MetaDataField property, DeviceInfo data.
        /// </summary>
        public MetaDataField MetaDataField { get; private set; }

        #endregion

        #region Overrides of Property

        /// <summary>
        /// Disposes Property.
        /// Method overridable.
        /// </summary>
        public override void Dispose()
        {
            MetaDataField.PropertyChanged -= OnMetaDataFieldPropertyChanged;
            base.Dispose();
        }

        /// <summary>
        /// Event raised when property has been clicked.
        /// </summary>
        protected override void OnClick()
        {
            if (MetaDataField != null)
            {
                // Only fields owned by a DeviceInfo append data; for any other owner, only the
                // base click runs.
                var deviceInfo = MetaDataField.Owner as Data.Device.DeviceInfo;
                if (deviceInfo != null)
                {
                    // The data is sent to the document of the owner's project, identified by its
                    // Guid.
                    DocumentService.AppendData(DeviceInfoController.GetDataContents(MetaDataField, DisplayMethod.HexData), deviceInfo.DataStore.ProjectState.Guid);
                }
            }            
            base.OnClick();
        }

        /// <summary>
        /// Event raised when property CheckState has changed.
        /// </summary>
        protected override void OnCheckStateChange()
        {
            // Checked sets the field as excluded; any other state clears the exclusion.
            ServiceManager.Get<ReportService>().ExclusionManager.SetExcluded(MetaDataField, this.CheckState == PropertyCheckBoxState.Checked);
        }

        /// <summary>
        /// Event raised on MetaDataField PropertyChanged.
        /// </summary>
        private void OnMetaDataFieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Calls from other threads are re-posted to the UI thread and return; the re-posted
            // call runs the updates below.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<object, PropertyChangedEventArgs>(OnMetaDataFieldPropertyChanged, sender, e);
                return;
            }

            // Only these four property names are handled; other changes are ignored.
            if (e.PropertyName == "Name")
            {
                Name = MetaDataField.Name;
            }
            else if (e.PropertyName == "Value")
            {
                Value = MetaDataField.Value;
            }
            else if (e.PropertyName == "Group")
            {
                Category = MetaDataField.Group;
            }
            else if (e.PropertyName == "Deleted")
            {
                // The attribute is set both ways here, whereas the constructor only sets it for
                // deleted fields.
                Attributes = MetaDataField.Deleted == DeletedState.Deleted ? PropertyAttributes.Deleted : PropertyAttributes.None;
            }
        }

        #endregion      
    }
}
