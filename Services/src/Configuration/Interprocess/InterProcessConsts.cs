namespace Services.Configuration.Interprocess
{
    /// <summary>
    /// Constants for the interprocess communication service channel.
    /// </summary>
    public static class InterProcessConsts
    {
        /// <summary>
        /// Mailbox names that both sides of the channel must use exactly.
        /// </summary>
        public const string INTER_PROCESS_MAILBOX = "ConfigurationMailBox";
        public const string PA_PROCESS_MAILBOX = "UFEDPhysicalMailBox";

        /// <summary>
        /// Default length, in bytes, of the memory-mapped file.
        /// </summary>
        public const int DEFAULT_MAX_MEMORY_MAP_FILE_LENGTH = 1024;
    }
}
