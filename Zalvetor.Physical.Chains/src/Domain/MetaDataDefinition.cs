using System;

namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// metaData of xmls.
    /// </summary>
    public class MetaDataDefinition : Entity
    {
        /// <summary>
        /// Gets or sets cscd version.
        /// </summary>
        public virtual string Version { get; set; }

        /// <summary>
        /// Gets or sets the last time the user used the application.
        /// </summary>
        public virtual DateTime LastUsed { get; set; }
    }
}
