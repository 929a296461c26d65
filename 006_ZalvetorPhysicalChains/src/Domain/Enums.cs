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
        PhoneEvidence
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
