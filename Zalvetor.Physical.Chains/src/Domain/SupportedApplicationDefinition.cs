namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A Single support application in Plugins
    /// </summary>
    public class SupportedApplicationDefinition : Entity
    {
        /// <summary>
        /// The name of application.
        /// </summary>
        public virtual string Name { get; set; }
    }
}
