/*
 * Tree node that holds one DeviceInfo object under a parent node, shows a localized title and a
 * phone icon, and hands all content building to DeviceInfoController.
 */
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;
using WPFComponents.Properties;
using Common.Resources;
using System.Collections.Generic;
using Data.Device;
using System;

namespace WPFComponents.ViewModels.Tree
{
    public class DeviceInfoNode : BaseNode
    {
        public DeviceInfoNode(Guid projectId, DeviceInfo devideInfo, BaseNode parent)
            : base(projectId, devideInfo, parent, ResourceService.GetString("GlobalDeviceInfo"), "pack://application:,,,/WPFComponents;component/Resources/phone.png")
        {
            // The category tags this node as device information for code that treats tree nodes by
            // category.
            NodeCategory = Infrastructure.TreeNodeCategories.DeviceInfo;
        }

        public override bool CanBeOpened
        {
            get
            {
                // Always openable, so the tree lets the user open this node whatever the device
                // info holds.
                return true;
            }
        }

        protected DeviceInfo DeviceInfo
        {
            get
            {
                return this.Data as DeviceInfo;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                // Reported as never empty, so the node is not treated as empty whatever the device
                // info contains.
                return false;
            }
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Data is cast with as, so a value that is not a DeviceInfo reaches the controller as
            // null.
            return DeviceInfoController.GetDataContents(this.Data as DeviceInfo, displayMethod);
        }
    }
}
