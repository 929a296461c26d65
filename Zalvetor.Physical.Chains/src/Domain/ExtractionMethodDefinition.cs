namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// An extraction method describes what technology is used to perform the memory acquisition on the physical device.
    /// </summary>
    public class ExtractionMethodDefinition : Entity
    {
        /// <summary>
        /// Gets or sets the description of the extraction method.
        /// </summary>
        public virtual string Description { get; set; }
    }
}
