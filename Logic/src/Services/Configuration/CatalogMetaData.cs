using System;

namespace Logic.Services.Configuration
{
    /// <summary>
    /// This class holds some data about the catalog. For tracking, merging, etc.
    /// </summary>
    public class CatalogMetaData
    {
        /// <summary>
        /// The version of the application that the catalog was last in use.
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// The last time the catalog was in use.
        /// </summary>
        public DateTime LastUsed { get; set; }
    }
}
