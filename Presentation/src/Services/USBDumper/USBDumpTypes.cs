namespace Presentation.Services.USBDumper
{
    /// <summary>
    /// Values that represent a USB dumping type.
    /// </summary>
    public enum USBDumpTypes 
    { 
        /// <summary>
        /// None is zero, so it is the default for an unset dump type.
        /// </summary>
        None,

        MassStorageDevice,

        TomTomGPS,

        GarminGPS,

        MioGPS
    }
}
