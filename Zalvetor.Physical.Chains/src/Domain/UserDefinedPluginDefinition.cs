using System;

namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A definition of a user defined plugin. user defined plugin are defined by the user of the system. 
    /// </summary>
    public class UserDefinedPluginDefinition : ScriptPluginDefinition
    {
        /// <summary>
        /// Gets or sets the package path for plugins.
        /// </summary>
        public virtual string PackagePath { get; set; }

        /// <summary>
        /// Gets or sets the hash.
        /// </summary>
        public virtual string Hash { get; set; }

        /// <summary>
        /// Gets or sets the unique id.
        /// </summary>
        public virtual Guid UniqueId { get; set; }
    }
}
