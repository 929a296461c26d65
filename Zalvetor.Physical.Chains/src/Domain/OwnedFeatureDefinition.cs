namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A connection between a feature and a feature holder.
    /// all the information about what feature is supported by a feature holder
    /// this entity will supply.
    /// </summary>
    public class OwnedFeatureDefinition : Entity
    {
        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        public virtual FeatureDefinition FeatureDefinition { get; set; }

        /// <summary>
        /// Gets or sets the feature holder.
        /// </summary>
        public virtual ApplicationHolderDefinition ApplicationHolderDefinition { get; set; }

        /// <summary>
        /// Gets or sets the  feature support level.
        /// </summary>
        public virtual SupportLevelEnum SupportedLevel { get; set; }
    }
}
