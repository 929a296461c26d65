/*
 * Resolves three localized display strings through ResourceService once, when the class is first
 * initialized, and keeps them as read-only static values.
 */
using Common.Resources;

namespace Data.Device
{
    public static class DeviceInfoGroups
    {
        public static readonly string SYSTEM = ResourceService.GetString("DeviceInfoSystem");
        public static readonly string SIM = ResourceService.GetString("DeviceInfoSIM");
        public static readonly string NetworkInterfaces = ResourceService.GetString("DeviceInfoNetworkInterfaces");
    }
}
