namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A supported Phone Feature in Plugins
    /// </summary>
    public class SupportedPhoneFeatureDefinition : Entity
    {
        /// <summary>
        /// The name of the phone feature.
        /// </summary>
        public virtual string Name { get; set; }
    }
}
