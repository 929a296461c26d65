using System.Collections.Generic;

namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A feature is a piece of data or a whole sixtion in a memory acquisition device that can be performed separately (for example: messages, calls, notepad and etc).
    /// </summary>
    public class FeatureDefinition : Entity
    {
        /// <summary>
        /// Gets or sets the name of the feature.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets definition of all the applications that use the feature.
        /// </summary>
        public virtual IList<ApplicationFeatureDefinition> ApplicationDefinitions { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureDefinition"/> class.
        /// </summary>
        public FeatureDefinition()
        {
            // Starts empty so links can be added to a new feature without a null check first.
            ApplicationDefinitions = new List<ApplicationFeatureDefinition>();
        }
    }
}
