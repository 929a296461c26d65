/*
 * Constants shared by the USB dumper: folder and file names for dumps, device name strings, a
 * timestamp format for output paths and the message shown for each validation failure.
 */
using System.Collections.Generic;
using Common.Resources;

namespace Presentation.Services.USBDumper
{
    internal static class Consts
    {
        /// <summary>
        /// Decimal megabytes: 250,000,000 bytes divided by this gives 250.
        /// </summary>
        internal const int BYTES_TO_MB = 1000000;
        
        internal const string GPS_FOLDER_NAME = "GPS Dump";
        internal const string MASS_STORAGE_FOLDER_NAME = "Mass Storage Dump";
        internal const string DUMP_NAME = "USB_MSD.bin";
        internal const string GPS_DUMP_NAME = "GPS.bin";

        internal const string GENERIC_FAT_DUMP = "USB_MSD";
        internal const string TOMTOM_DEVICE_NAME = "TOMTOM";
        internal const string GARMIN_DEVICE_NAME = "GARMIN";
        internal const string MIO_DEVICE_NAME = "MIO";

        /// <summary>
        /// Dots replace colons in the time part, because Windows file names can't contain colons.
        /// </summary>
        internal const string OUTPUT_PATH_FORMAT = "dd-MM-yy HH.mm.ss";
        
        /// <summary>
        /// The strings are looked up once, when the class is initialized. Only these three failures
        /// have an entry.
        /// </summary>
        internal static readonly Dictionary<Controller.ValidationFailure, string> ValidationFailureToMessage = new Dictionary<Controller.ValidationFailure, string>()
        { 
            {Controller.ValidationFailure.InvalidTargetPath, ResourceService.GetString("ClientServicesUSBDumperInvalidTargetPathUnFormatted")},
            {Controller.ValidationFailure.NotEnoughSpaceOnTargetPath, ResourceService.GetString("ClientServicesUSBDumperNotEnoughSpace")},
            {Controller.ValidationFailure.CantFindSelectedDisk, ResourceService.GetString("ClientServicesUSBDumperCantFindSelectedDrive")}
        };
    }
}
