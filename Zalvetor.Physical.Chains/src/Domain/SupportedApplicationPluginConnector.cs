namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A connection that supports an application in plugins
    /// </summary>
    public class SupportedApplicationPluginConnector : Entity
    {
        /// <summary>
        /// Plugin Definition of thsi connector 
        /// </summary>
        public virtual PluginDefinition Plugin { get; set; }

        /// <summary>
        /// Application Definition of thsi connector 
        /// </summary>
        public virtual SupportedApplicationDefinition Application { get; set; }

        /// <summary>
        /// Indicates if this plugin support deleted data extraction from this application
        /// </summary>
        public virtual byte IsDeletedSupported { get; set; }
    }
}
