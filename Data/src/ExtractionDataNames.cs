/*
 * Collects the string keys under which extraction and device details are stored, most with a
 * ProjectState, DeviceInfo or Global prefix and a few as bare names.
 */
namespace Data
{
    public static class ExtractionDataNames
    {
        /// <summary>
        /// These are static readonly rather than const, so their values are read at run time and
        /// they cannot serve as switch case labels or attribute arguments.
        /// </summary>
        public static readonly string EXTRACTION_TYPE = "ExtractionType";
        public static readonly string EXTRACTION_ID = "ProjectStateExtractionId";
        public static readonly string SERIAL_NUMBER = "ProjectStateUfdSerialNumber";
        public static readonly string START_TIME = "DeviceInfoExtractionStartDateTime";
        public static readonly string END_TIME = "DeviceInfoExtractionEndDateTime";
        public static readonly string UNIT_IDENTIFIER = "DeviceInfoUnitIdentifier";
        public static readonly string UNIT_VERSION = "DeviceInfoUnitVersion";
        public static readonly string CONNECTION_TYPE = "DeviceInfoConnectionType";
        public static readonly string SELECTED_MANUFACTURER = "DeviceInfoSelectedManufacturer";
        public static readonly string SELECTED_DEVICE_NAME = "DeviceInfoSelectedDeviceName";
        public static readonly string CREATION_TIME = "DeviceInfoCreationTime";
        public static readonly string UFED_PA_Version = "UFED_PA_Version";
        public static readonly string IS_ENCRYPTED = "DeviceInfoIsEncrypted";
        public static readonly string BACKUP_PASSWORD = "DeviceInfoBackupPassword";
        public static readonly string LICENSE_TYPE = "GlobalVersionType";
        public static readonly string VERSION_TYPE_ACADEMIC = "VersionTypeAcademic";
    }
}
