namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A native definition of a plugin. native plugin are loaded in the plugins folder after
    /// starting the system.
    /// </summary>
    public class NativePluginDefinition : PluginDefinition
    {
        /// <summary>
        /// Gets or sets the assembly name for plugins.
        /// </summary>
        public virtual string AssemblyName { get; set; }
    }
}
