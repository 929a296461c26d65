namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A plugin that is based on a script. 
    /// script plugins are given a sandbox to work in.
    /// </summary>
    public class ScriptPluginDefinition : PluginDefinition
    {
        /// <summary>
        /// Gets or sets the script file path for plugins.
        /// </summary>
        public virtual string ScriptPath { get; set; }
    }
}
