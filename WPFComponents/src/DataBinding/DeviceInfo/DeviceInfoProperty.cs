/*
 * Shows one device metadata field as a property-grid row and keeps the two in step. The
 * constructor copies the name, group and value, subscribes to the field's change notifications,
 * and reads the exclusion state from the report service, where checked means excluded. Clicks
 * append the field's data to a document, and check changes write back to the exclusion manager.
 * Dispose removes the subscription.
 */
using System;
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Components.PropertiesView.Model;
using Data.Core;
using Data.Device;
using Data.Files;
using Logic.Services.Reports;
using WPFComponents.Services.Document;
using WPFComponents.Workspace;
using WPFComponents.DataControllers;
using Infrastructure;

namespace WPFComponents.DataBinding.DeviceInfo
{
    internal class DeviceInfoProperty : Property
    {
        public DeviceInfoProperty(MetaDataField metaDataField)
            : base(metaDataField.Name, metaDataField.LocalizedGroup, metaDataField.Value)
        {
            MetaDataField = metaDataField;
            MetaDataField.PropertyChanged += OnMetaDataFieldPropertyChanged;

            // Deleted fields start read-only; otherwise the base class's default attributes stand.
            if (metaDataField.Deleted == DeletedState.Deleted)
            {
                Attributes = PropertyAttributes.ReadOnly;
            }

            // An excluded field starts Checked, and an included one starts Unchecked.
            _checkState = ServiceManager.Get<ReportService>().ExclusionManager.IsExcluded(MetaDataField) 
                              ? PropertyCheckBoxState.Checked
                              : PropertyCheckBoxState.Unchecked;
        }

        /// <summary>
        /// Unsubscribing here releases the field's reference to this property. The owning store
        /// calls Dispose when the row is removed.
        /// </summary>
        public override void Dispose()
        {
            MetaDataField.PropertyChanged -= OnMetaDataFieldPropertyChanged;
            base.Dispose();
        }

        public MetaDataField MetaDataField { get; private set; }

        /// <summary>
        /// When the field's owner is not a DeviceInfo, only the base click runs. Otherwise the
        /// content is appended to the document of the project that owns the device's data store.
        /// </summary>
        protected override void OnClick()
        {
            if (MetaDataField != null)
            {
                var deviceInfo = MetaDataField.Owner as Data.Device.DeviceInfo;
                if (deviceInfo != null)
                {
                    DocumentService.AppendData(DeviceInfoController.GetDataContents(MetaDataField, DisplayMethod.Append), deviceInfo.DataStore.ProjectState.Guid);
                }
            }
            base.OnClick();
        }

        protected override void OnCheckStateChange()
        {
            // when we use check all to update the checkbox we will try and update the exclusion manager again
            bool isExcluded = ServiceManager.Get<ReportService>().ExclusionManager.IsExcluded(MetaDataField);
            bool isChecked = this.CheckState == PropertyCheckBoxState.Checked;

            //Arrived here as a result of check all, no need to update the exclusion manager again
            if (isExcluded == isChecked) return; 

            // Checked marks the field as excluded; unchecked includes it again.
            ServiceManager.Get<ReportService>().ExclusionManager.SetExcluded(MetaDataField, isChecked);
        }

        /// <summary>
        /// Change notifications may arrive on another thread, so the handler re-dispatches itself
        /// through the workspace manager and updates the row only on the UI thread. Only Name,
        /// Value, Group and Deleted are mirrored, and Group maps to the row's category.
        /// </summary>
        private void OnMetaDataFieldPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<object, System.ComponentModel.PropertyChangedEventArgs>(OnMetaDataFieldPropertyChanged, sender, e);
                return;
            }

            if (e.PropertyName == "Name")
            {
                Name = MetaDataField.Name;
                return;
            }
            if (e.PropertyName == "Value")
            {
                Value = MetaDataField.Value;
                return;
            }
            if (e.PropertyName == "Group")
            {
                Category = MetaDataField.LocalizedGroup;
                return;
            }
            if (e.PropertyName == "Deleted")
            {
                // Unlike the constructor, this sets Editable explicitly when a field is no longer
                // deleted.
                Attributes = (MetaDataField.Deleted == DeletedState.Deleted)
                                 ? PropertyAttributes.ReadOnly
                                 : PropertyAttributes.Editable;
            }
        }
    }
}
