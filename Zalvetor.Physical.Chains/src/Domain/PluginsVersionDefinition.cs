using System;

namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// Defintion of plugins metadata version.
    /// </summary>
    public class PluginsVersionDefinition : Entity
    {
        /// <summary>
        /// Gets or sets the current version.
        /// </summary>
        public virtual Version CurrentVersion { get; set; }

        /// <summary>
        /// Gets or sets the previous version.
        /// </summary>
        public virtual Version PreviousVersion { get; set; }
    }
}
