/*
 * Shared constants for USB dumping: the dump folder and file names, device-name markers and the
 * date-time format used in output paths. They also include a map from each validation failure to
 * its localized message.
 */
using System.Collections.Generic;
using Common.Resources;
using WPFComponents.Services.USBDumper.Controller;

namespace WPFComponents.Services.USBDumper
{
    internal static class Consts
    {
        /// <summary>
        /// Decimal megabytes: with integer division, 2500000 bytes / 1000000 gives 2.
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

        // ReSharper disable once InconsistentNaming
        internal const string OUTPUT_PATH_FORMAT = "dd-MM-yy HH.mm.ss";

        /// <summary>
        /// The messages are looked up once, when the class is first used, so they stay in the
        /// language that was active then.
        /// </summary>
        internal static readonly Dictionary<ValidationFailure, string> ValidationFailureToMessage = new Dictionary
            <ValidationFailure, string>
        {
            {ValidationFailure.InvalidTargetPath, ResourceService.GetString("ClientServicesUSBDumperInvalidTargetPathUnFormatted")},
            {ValidationFailure.NotEnoughSpaceOnTargetPath, ResourceService.GetString("ClientServicesUSBDumperNotEnoughSpace")},
            {ValidationFailure.CantFindSelectedDisk, ResourceService.GetString("ClientServicesUSBDumperCantFindSelectedDrive")}
        };
    }
}
