namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A connection that supports a feature in plugins
    /// </summary>
    public class SupportedPhoneFeaturePluginConnector : Entity
    {
        /// <summary>
        /// Plugin Definition of this connector 
        /// </summary>
        public virtual PluginDefinition Plugin { get; set; }

        /// <summary>
        /// Phone Feature Definition of this connector 
        /// </summary>
        public virtual SupportedPhoneFeatureDefinition Feature { get; set; }

        /// <summary>
        /// Indicates if this plugin support deleted data extraction from this feature
        /// </summary>
        public virtual byte IsDeletedSupported { get; set; }
    }
}
