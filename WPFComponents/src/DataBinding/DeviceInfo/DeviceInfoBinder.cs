/*
 * Wraps a device info in a DeviceInfoPropertyStore, exposing its metadata fields as properties
 * that follow later changes to the device info.
 */
using Components.PropertiesView.Model;
using Data.Device;
using Logic.Services.Reports;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.DataBinding.DeviceInfo
{
    public static class DeviceInfoBinder
    {
        public static PropertyStore BindProperties(Data.Device.DeviceInfo deviceInfo)
        {
            return new DeviceInfoPropertyStore(deviceInfo);
        }
    }
}
