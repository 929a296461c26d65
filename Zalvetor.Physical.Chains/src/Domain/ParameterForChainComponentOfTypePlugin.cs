namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// standard non-static parameter definition to a chain component of plugin type.
    /// </summary>
    public class ParameterForChainComponentOfTypePlugin : ParameterDefinition
    {
        /// <summary>
        /// Gets or sets the plugin that owns this parameter.
        /// </summary>
        public virtual ChainComponentOfTypePluginDefinition ChainComponentOfTypePluginDefinition { get; set; }

        /// <summary>
        /// Create a copy of the current instance
        /// </summary>
        /// <returns>returns new instance of parameterForChainComponentOfTypePlugin</returns>
        public virtual ParameterForChainComponentOfTypePlugin CopyEntity()
        {
            // The owning component is not copied, so the copy belongs to no component until
            // AddParameter sets it.
            return new ParameterForChainComponentOfTypePlugin
            {
                Name = Name, 
                Description = Description,
                Type = Type,
                IsNullable = IsNullable,
                Value = Value,
                IsOptional = IsOptional
            };
        }
    }
}
