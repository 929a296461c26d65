// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Base of region behaviors: <see cref="Attach"/> checks that a region is set and hands over to
    /// <see cref="OnAttach"/>.
    /// </summary>
    public abstract class RegionBehavior : IRegionBehavior
    {
        public IRegion Region { get; set; }

        public void Attach()
        {
            if (Region == null)
                throw new InvalidOperationException("The behavior has no region to attach to.");
            OnAttach();
        }

        protected abstract void OnAttach();
    }
}
