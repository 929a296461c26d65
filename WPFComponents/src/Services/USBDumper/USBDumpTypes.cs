/*
 * Dump kinds; None is zero, then mass storage and three GPS kinds.
 */
namespace WPFComponents.Services.USBDumper
{
    public enum USBDumpTypes
    {
        None,
        MassStorageDevice,
        TomTomGPS,
        GarminGPS,
        MioGPS
    }
}
