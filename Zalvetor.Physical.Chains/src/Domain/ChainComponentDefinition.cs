namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A defintion of a chain component used by chain's chain of responsibilty.
    /// </summary>
    public class ChainComponentDefinition : Entity
    {
        /// <summary>
        /// Gets or sets  the location of the current chain component in the chain's chain.
        /// </summary>
        public virtual int PlaceInChain { get; set; }

        /// <summary>
        /// Gets or sets the owner of the current chain component.
        /// </summary>
        public virtual ChainDefinition OwnerChain { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plugin is an input call.
        /// </summary>
        public virtual bool IsInputCall { get; set; }

        /// <summary>
        /// Gets or sets the description of the chain component.
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the component is debug-related only.
        /// </summary>
        public virtual bool IsDebug { get; set; }

        /// <summary>
        /// Returns a textual representation of the current component.
        /// </summary>
        /// <returns>string representation of the current component.</returns>
        public virtual string GetComponentName()
        {
            // A base component has no name. The subclasses return the wrapped chain or plugin
            // name, and give an empty string rather than null when nothing is attached.
            return string.Empty;
        }
    }
}
