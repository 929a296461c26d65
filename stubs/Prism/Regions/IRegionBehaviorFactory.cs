// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Makes the behaviors, by key, that a region adapter attaches to every region it makes.
    /// </summary>
    public interface IRegionBehaviorFactory
    {
        IEnumerable<KeyValuePair<string, IRegionBehavior>> CreateBehaviors();
    }
}
