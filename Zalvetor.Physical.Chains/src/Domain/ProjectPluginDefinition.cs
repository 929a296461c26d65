namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A plugin that is project based (code and not user defined).
    /// </summary>
    public class ProjectPluginDefinition : UserDefinedPluginDefinition
    {
        /// <summary>
        /// Gets or sets the code path.
        /// </summary>
        public virtual string CodePath { get; set; }
    }
}
