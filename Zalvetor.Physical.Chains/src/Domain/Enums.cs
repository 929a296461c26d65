namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// Memory Acquisition Definition
    /// </summary>
    public enum ExtractionTypeEnum
    {
        /// <summary>
        /// Legacy Memeory Acquisition
        /// </summary>
        Legacy,

        /// <summary>
        /// Physical Memory Acquisition
        /// </summary>
        Physical,

        /// <summary>
        /// Logical Memeory Acquisition
        /// </summary>
        Logical,

        /// <summary>
        /// The file system.
        /// </summary>
        FileSystem,

        /// <summary>
        /// The jtag.
        /// </summary>
        JTAG,

        /// <summary>
        /// The camera evidence.
        /// </summary>
        CameraEvidence,

        /// <summary>
        /// The phone evidence.
        /// </summary>
        PhoneEvidence,

        /// <summary>
        /// An extraction whose type is not given (empty or "Unknown" in the .ufd file).
        /// </summary>
        Unknown,

        /// <summary>
        /// Manually gathered evidence.
        /// </summary>
        ManualEvidence,

        /// <summary>
        /// A cloud extraction.
        /// </summary>
        Cloud,

        /// <summary>
        /// An analyzer project: decoded without a device chain.
        /// </summary>
        Anaylzer,

        /// <summary>
        /// A Galileo project: decoded without a device chain.
        /// </summary>
        Galileo,

        /// <summary>
        /// A single file.
        /// </summary>
        File
    }

    /// <summary>
    /// Supported Memory Acquisition Device
    /// </summary>
    public enum DeletedSupport
    {
        /// <summary>
        /// Deleted data extraction is not available.
        /// </summary>
        NotAvailable = 0,

        /// <summary>
        /// Deleted Support is 'No'
        /// </summary>
        No = 1,

        /// <summary>
        /// Deleted Support is 'Logical'
        /// </summary>
        Logical = 2,

        /// <summary>
        /// Deleted Support is 'FileSystem'
        /// </summary>
        FileSystem = 4,

        /// <summary>
        /// Deleted Support is 'Physical'
        /// </summary>
        Physical = 8
    }

    /// <summary>
    /// Type of parameter
    /// </summary>
    public enum ParameterTypeEnum
    {
        /// <summary>
        /// Boolean parameter type
        /// </summary>
        Boolean,

        /// <summary>
        /// Int64 parameter type
        /// </summary>
        Int64,

        /// <summary>
        /// Int32 parameter type
        /// </summary>
        Int32,

        /// <summary>
        /// String parameter type
        /// </summary>
        String
    }

    /// <summary>
    /// The level of support of the certain application holder.
    /// </summary>
    public enum SupportLevelEnum
    {
        /// <summary>
        /// We support the certain application holder.
        /// </summary>
        Supported,

        /// <summary>
        /// We do not support the certain application holder.
        /// </summary>
        NotSupported,

        /// <summary>
        /// The certain application holder is not available
        /// </summary>
        NotAvailable,

        /// <summary>
        /// We don't know what is the level of support of the application holder.
        /// </summary>
        Unknown
    }
}
