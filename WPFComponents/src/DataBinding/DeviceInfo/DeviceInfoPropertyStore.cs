/*
 * Keeps a property list that mirrors the metadata fields of one device info. The constructor adds
 * a row for every current field and subscribes to the device info's collection changes. Each
 * change becomes adds, removals or a full rebuild. Add, remove and reset each hop to the UI thread
 * through the workspace manager first, so Properties is changed only there. Dispose unsubscribes
 * and disposes every row.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Common.Resources;
using Components.PropertiesView.Model;
using Data.Core;
using Data.Device;

namespace WPFComponents.DataBinding.DeviceInfo
{
    internal class DeviceInfoPropertyStore : PropertyStore
    {
        private readonly Data.Device.DeviceInfo _deviceInfo;

        public DeviceInfoPropertyStore(Data.Device.DeviceInfo deviceInfo)
        {
            _deviceInfo = deviceInfo;
            _deviceInfo.CollectionChanged += OnDeviceInfoCollectionChanged;
            // Passes the device info itself as the field sequence, and every element is cast to
            // MetaDataField.
            AddProperties(_deviceInfo);
        }

        public override void Dispose()
        {
            _deviceInfo.CollectionChanged -= OnDeviceInfoCollectionChanged;
            foreach (Property property in Properties)
            {
                property.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Replace is handled as a remove followed by an add. Move and any other action leave the
        /// list untouched.
        /// </summary>
        private void OnDeviceInfoCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddProperties(e.NewItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                RemoveProperties(e.OldItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ResetProperties(_deviceInfo);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                RemoveProperties(e.OldItems);
                AddProperties(e.NewItems);
            }
        }

        /// <summary>
        /// Each row wraps a shallow copy of the field, with the copy's name set to the resource
        /// string for the original name. The row listens to the copy, not to the device info's own
        /// field object.
        /// </summary>
        private void AddProperties(IEnumerable fields)
        {
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                Workspace.WorkspaceManager.SafeThreadCall<IEnumerable>(AddProperties, fields);
                return;
            }
            foreach (MetaDataField field in fields)
            {
                var metaData = field.CreateShallowCopy();
                metaData.Name = ResourceService.GetString(field.Name);
                Properties.Add(new DeviceInfoProperty(metaData));
            }
        }

        /// <summary>
        /// Rebuilds from the whole device info rather than from event items, since a Reset event
        /// carries no item lists.
        /// </summary>
        private void ResetProperties(IEnumerable fields)
        {
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                Workspace.WorkspaceManager.SafeThreadCall<IEnumerable>(ResetProperties, fields);
                return;
            }
            Properties.Clear();
            AddProperties(fields);
        }

        private void RemoveProperties(IEnumerable fields)
        {
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                Workspace.WorkspaceManager.SafeThreadCall<IEnumerable>(RemoveProperties, fields);
                return;
            }
            // Items that are not MetaDataField are ignored. With nothing to match, the list is
            // left as is.
            MetaDataField[] removedFields = fields.OfType<MetaDataField>().ToArray();
            if (removedFields.Length == 0)
                return;
            // Walks backwards so RemoveAt does not shift rows still to be visited. Rows are
            // matched by field Id because they hold copies, not the original field objects.
            for (int i = Properties.Count - 1; i >= 0; i--)
            {
                var property = Properties[i] as DeviceInfoProperty;
                if (property != null && removedFields.Any(f => f.Id == property.MetaDataField.Id))
                {
                    property.Dispose();
                    Properties.RemoveAt(i);
                    // Every property matching one of the passed fields is removed.
                }
            }
        }
    }
}
