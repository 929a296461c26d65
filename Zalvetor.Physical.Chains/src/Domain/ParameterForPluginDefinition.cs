namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A non-static parameter for a plugin.
    /// </summary>
    public class ParameterForPluginDefinition : ParameterDefinition
    {
        /// <summary>
        /// Gets or sets the plugin that owns this parameter.
        /// </summary>
        public virtual PluginDefinition PluginDefinition { get; set; }

        /// <summary>
        /// Creates a copy of the current entity using new() constructor and using instance vars for
        /// initialization.
        /// </summary>
        /// <returns>ParameterForPluginDefinition new intance.</returns>
        public virtual ParameterForPluginDefinition CopyEntity()
        {
            // Subclasses construct their own type and reuse InitNewParameter, so any new field to
            // copy belongs there.
            var retVal = new ParameterForPluginDefinition();
            InitNewParameter(retVal);
            return retVal;
        }

        /// <summary>
        /// Protected methods that support initialization of new entity copies. It uses current
        /// object instance to init the new instance vars.
        /// </summary>
        /// <param name="newParameter">the parameter chain component that will be updated and added to chain.</param>
        protected virtual void InitNewParameter(ParameterForPluginDefinition newParameter)
        {
            // Copies values only. PluginDefinition stays null, so the copy is unowned until
            // PluginDefinition.AddParameter sets it.
            newParameter.Name = Name;
            newParameter.Description = Description;
            newParameter.Type = Type;
            newParameter.IsNullable = IsNullable;
            newParameter.IsOptional = IsOptional;
            newParameter.Value = Value;
        }
    }
}
