namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A Joint table for Many-to-Many connection between Applications and Features
    /// </summary>
    public class ApplicationFeatureDefinition : Entity
    {
        /// <summary>
        /// Application DEfinition of connector
        /// </summary>
        public virtual ApplicationDefinition ApplicationDefinition { get; set; }

        /// <summary>
        /// Feature Defnition of connector
        /// </summary>
        public virtual FeatureDefinition FeatureDefinition { get; set; }
    }
}
