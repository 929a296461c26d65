/*
 * Tree node that exposes one DeviceInfo. Its data contents come from DeviceInfoController. It can
 * be opened only when the info is present and has at least one entry. Its Guid is the info's own
 * Guid, so the node is identified by the underlying object.
 */
using WPFComponents.DataControllers;
using Data.Core;
using Data.Device;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using System;
using System.Collections.Generic;

namespace WPFComponents.ProjectTree
{
    internal class ProjectDeviceInfo : ProjectNode
    {
        public ProjectDeviceInfo(DeviceInfo deviceInfo)
            : base(ProjectNodeType.DeviceInfo, Common.Resources.ResourceService.GetString("GlobalDeviceInfo"))
        {
            DeviceInfo = deviceInfo;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return DeviceInfoController.GetDataContents(DeviceInfo, displayMethod);
        }

        internal override bool CanOpen
        {
            get
            {
                return DeviceInfo != null && DeviceInfo.Count > 0;
            }
        }

        public override Guid Guid
        {
            get
            {
                return DeviceInfo.Guid;
            }
        }

        private DeviceInfo DeviceInfo { get; set; }
    }
}
