namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A chaincomponent that has a chain inside of it.
    /// </summary>
    public class ChainComponentOfTypeChainDefinition : ChainComponentDefinition
    {
        /// <summary>
        /// Gets or sets the chain inside of the chain component.
        /// </summary>
        public virtual ChainDefinition ChainDefinition { get; set; }

        /// <summary>
        /// Returns a textual representation of the current chain component.
        /// </summary>
        /// <returns>string representation of the current chain component.</returns>
        public override string GetComponentName()
        {
            // An unset inner chain yields an empty string instead of throwing. A set chain whose
            // Name is null still returns null.
            if (ChainDefinition == null)
            {
                return string.Empty;
            }

            return ChainDefinition.Name;
        }
    }
}
