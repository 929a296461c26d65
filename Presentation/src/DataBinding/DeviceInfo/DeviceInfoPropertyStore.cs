using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Components.PropertiesView.Model;
using Data.Core;
using Data.Device;
using Plugins;
using Presentation.Workspace;
using WPFComponents.Editors;
using ControlTemplateType = Presentation.DataBinding.ControlTemplateType;
using Property = Components.PropertiesView.Model.Property;

namespace Presentation.DataBinding.DeviceInfo
{
    class DeviceInfoPropertyStore : PropertyStore
    {
        private readonly Data.Device.DeviceInfo _deviceInfo;

        public DeviceInfoPropertyStore(Data.Device.DeviceInfo deviceInfo)
        {
            _deviceInfo = deviceInfo;
            _deviceInfo.CollectionChanged += OnDeviceInfoCollectionChanged;
            AddProperties(_deviceInfo);
        }

        public override void Dispose()
        {
            _deviceInfo.CollectionChanged -= OnDeviceInfoCollectionChanged;

            foreach (Property prop in Properties)
                prop.Dispose();

            base.Dispose();
        }

        void OnDeviceInfoCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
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
                Properties.Clear();

                AddProperties(_deviceInfo);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                RemoveProperties(e.OldItems);
                AddProperties(e.NewItems);
            }
        }

        private void AddProperties(IEnumerable fields)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(AddProperties, fields);
                return;
            }

            foreach (MetaDataField field in fields)
            {
                Properties.Add(new DeviceInfoProperty(field));
            }
        }

        private void RemoveProperties(IEnumerable fields)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(RemoveProperties, fields);
                return;
            }

            foreach (MetaDataField field in fields)
            {
                int index = 0;
                foreach (DeviceInfoProperty prop in Properties)
                {
                    if (prop.MetaDataField == field)
                    {
                        prop.Dispose();
                        Properties.RemoveAt(index);
                        break;
                    }
                    index++;
                }
            }
        }
    }
}
