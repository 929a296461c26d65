// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Turns a control of type <typeparamref name="T"/> into a region: <see cref="Initialize"/>
    /// makes the region, names it, has the adapter tie it to the control and attaches behaviors.
    /// </summary>
    public abstract class RegionAdapterBase<T> where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            RegionBehaviorFactory = regionBehaviorFactory;
        }

        public IRegionBehaviorFactory RegionBehaviorFactory { get; private set; }

        public IRegion Initialize(T regionTarget, string regionName)
        {
            if (regionTarget == null)
                throw new ArgumentNullException("regionTarget");
            IRegion region = CreateRegion();
            region.Name = regionName;
            Adapt(region, regionTarget);
            AttachBehaviors(region, regionTarget);
            return region;
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        /// <summary>
        /// Attaches the factory's behaviors, except those whose key the region already has: a
        /// behavior an adapter added before calling this stays in place.
        /// </summary>
        protected virtual void AttachBehaviors(IRegion region, T regionTarget)
        {
            if (RegionBehaviorFactory == null)
                return;
            foreach (var behavior in RegionBehaviorFactory.CreateBehaviors())
            {
                if (!region.Behaviors.ContainsKey(behavior.Key))
                    region.Behaviors.Add(behavior.Key, behavior.Value);
            }
        }

        protected abstract IRegion CreateRegion();
    }
}
