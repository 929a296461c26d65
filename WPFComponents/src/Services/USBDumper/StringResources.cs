namespace WPFComponents.Services.USBDumper
{
    /// <summary>
    /// Keys of the program's strings (GlobalResources) that the USB dumper shows; pass them to
    /// ResourceService.GetString.
    /// </summary>
    internal static class StringResources
    {
        internal const string ClientServicesReportReportPropertiesWindowFolderNotExist = "ClientServicesReportReportPropertiesWindowFolderNotExist";
        internal const string ClientServicesUSBDumperDiskInfo = "ClientServicesUSBDumperDiskInfo";
        internal const string ClientServicesUSBDumperDumpAbortedTime = "ClientServicesUSBDumperDumpAbortedTime";
        internal const string ClientServicesUSBDumperDumpCompleteTime = "ClientServicesUSBDumperDumpCompleteTime";
        internal const string ClientServicesUSBDumperDumping = "ClientServicesUSBDumperDumping";
        internal const string ClientServicesUSBDumperDumpingTomTom = "ClientServicesUSBDumperDumpingTomTom";
        internal const string ClientServicesUSBDumperErrorWhileDumping = "ClientServicesUSBDumperErrorWhileDumping";
        internal const string ClientServicesUSBDumperErrorWhileDumpingFormatted = "ClientServicesUSBDumperErrorWhileDumpingFormatted";
        internal const string ClientServicesUSBDumperInvalidTargetPath = "ClientServicesUSBDumperInvalidTargetPath";
        internal const string ClientServicesUSBDumperInvalidTargetPathTitle = "ClientServicesUSBDumperInvalidTargetPathTitle";
        internal const string ClientServicesUSBDumperNoAvailableDrives = "ClientServicesUSBDumperNoAvailableDrives";
        internal const string ClientServicesUSBDumperOpenDump = "ClientServicesUSBDumperOpenDump";
        internal const string ClientServicesUSBDumperOpenDumpTitle = "ClientServicesUSBDumperOpenDumpTitle";
        internal const string ClientServicesUSBDumperReconnect = "ClientServicesUSBDumperReconnect";
        internal const string ClientServicesUSBDumperSelectDiskFirst = "ClientServicesUSBDumperSelectDiskFirst";
    }
}
