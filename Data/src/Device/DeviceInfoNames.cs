/*
 * Holds fixed string identifiers for device information entries as static fields. Most are literal
 * text kept exactly as written, while three are looked up through ResourceService during type
 * initialization, so they carry resolved resource text instead of a literal. Because the fields
 * are static readonly rather than const, callers read the current values at run time instead of
 * copying them in at compile time.
 */
using Common.Resources;

namespace Data.Device
{
    public static class DeviceInfoNames
    {
        /// <summary>
        /// Literals with the DeviceInfo prefix are stored as the raw text itself and are never
        /// passed to ResourceService here, so comparisons against them match this exact text, not a
        /// translated form.
        /// </summary>
        public static readonly string DetectedManufacturer = "DeviceInfoDetectedManufacturer";
        public static readonly string DetectedModel = "DeviceInfoDetectedModel";
        public static readonly string DetectedModelGMM = "DeviceInfoDetectedModelGMM";
        public static readonly string OwnerName = "DeviceInfoOwnerName";
        public static readonly string SoftwareVersion = "DeviceInfoSoftwareVersion";
        public static readonly string ESN = "ESN";
        public static readonly string ICCID = "ICCID";
        public static readonly string IMEI = "IMEI";
        /// <summary>
        /// Unlike its neighbours this field is not readonly, so any code may replace the value
        /// after the initial resource lookup, and every later reader sees the replacement.
        /// </summary>
        public static string FakeIMEI = ResourceService.GetString("FakeIMEI");
        public static readonly string IMEISV = "IMEISV";
        public static readonly string IMSI = "IMSI";
        public static readonly string MEID = "MEID";
        public static readonly string MSISDN = "MSISDN";
        /// <summary>
        /// The stored value contains a space, so it is not the same text as the field name; match
        /// on the value, not the identifier.
        /// </summary>
        public static readonly string MSISDN_TYPE = "MSISDN Type";
        /// <summary>
        /// The stored value carries a prefix, so it too differs from the field name.
        /// </summary>
        public static readonly string MIN = "CDMA MIN";
        public static readonly string SPN = "SPN";
        public static readonly string ACC = "ACC";
        public static readonly string SimDC = "DeviceInfoSimDc";
        public static readonly string TMSI = "DeviceInfoTMSI";
        public static readonly string LAICountryCode = "DeviceInfoLAI_MCC";
        public static readonly string LAINetworkCode = "DeviceInfoLAI_MNC";
        public static readonly string LAILocationAreaCode = "DeviceInfoLAI_LAC";
        public static readonly string LocationUpdateStatus = "DeviceInfoLocationStatus";
        public static readonly string Revision = "DeviceInfoRevision";
        public static readonly string Serial = "DeviceInfoSerial";
        public static readonly string UniqueID = "DeviceInfoUniqueID";
        public static readonly string ProductCode = "DeviceInfoProductCode";
        public static readonly string ProductBasicCode = "DeviceInfoProductBasicCode";
        public static readonly string ModuleCode = "DeviceInfoModuleCode";
        public static readonly string HardwareNumber = "DeviceInfoHardwareNumber";
        public static readonly string UserCode = "DeviceInfoUserCode";
        public static readonly string MemoryCardCode = "DeviceInfoMemoryCardCode";
        public static readonly string WifiAddress = "DeviceInfoWiFiAddress";
        /// <summary>
        /// These two entries resolve through ResourceService at type initialization, so their
        /// values come from that lookup rather than from the text written here.
        /// </summary>
        public static readonly string LocalIPAddress = ResourceService.GetString("DeviceInfoLocalNetworkIP");
        public static readonly string InternetIPAddress = ResourceService.GetString("DeviceInfoInternetNetworkIP");
        public static readonly string BluetoothActivity = "DeviceInfoBluetoothActivity";
        public static readonly string BluetoothDeviceName = "DeviceInfoBluetoothDeviceName";
        public static readonly string BluetoothStatus = "DeviceInfoBluetoothStatus";
        public static readonly string BluetoothAddress = "DeviceInfoBluetoothDeviceAddress";
        public static readonly string HomeLocation = "DeviceInfoHomeLocation";
        public static readonly string LastGPSCoordinate = "DeviceInfoLastGPSCoordinate";
        public static readonly string LastPOI = "DeviceInfoLastPOI";
        public static readonly string LastOrigin = "DeviceInfoLastOrigin";
        public static readonly string LastDestination = "DeviceInfoLastDestination";
        public static readonly string BlackBerryPIN = "BlackBerry PIN";
        public static readonly string ExtractionStartTime = "DeviceInfoExtractionStartDateTime";
        public static readonly string ExtractionEndTime = "DeviceInfoExtractionEndDateTime";
        public static readonly string PhoneDateTime = "DeviceInfoPhoneDateTime";
    }
}
