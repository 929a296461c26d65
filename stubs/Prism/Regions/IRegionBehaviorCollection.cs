// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The behaviors of one region, by key.
    /// </summary>
    public interface IRegionBehaviorCollection
    {
        /// <summary>
        /// Gives the behavior the region and attaches it at once.
        /// </summary>
        void Add(string key, IRegionBehavior regionBehavior);

        bool ContainsKey(string key);
    }

    internal sealed class RegionBehaviorCollection : IRegionBehaviorCollection
    {
        private readonly IRegion _region;
        private readonly Dictionary<string, IRegionBehavior> _behaviors = new Dictionary<string, IRegionBehavior>();

        public RegionBehaviorCollection(IRegion region)
        {
            _region = region;
        }

        public void Add(string key, IRegionBehavior regionBehavior)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            if (regionBehavior == null)
                throw new ArgumentNullException("regionBehavior");
            if (_behaviors.ContainsKey(key))
                throw new ArgumentException("The region already has a behavior with the key '" + key + "'.", "key");
            _behaviors.Add(key, regionBehavior);
            regionBehavior.Region = _region;
            regionBehavior.Attach();
        }

        public bool ContainsKey(string key)
        {
            return _behaviors.ContainsKey(key);
        }
    }
}
