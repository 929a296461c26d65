// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Keeps regions by name; a region added here returns this manager from its Add methods.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; private set; }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly IRegionManager _regionManager;
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

            public RegionCollection(IRegionManager regionManager)
            {
                _regionManager = regionManager;
            }

            public IRegion this[string regionName]
            {
                get
                {
                    IRegion region;
                    if (regionName == null || !_regions.TryGetValue(regionName, out region))
                        throw new KeyNotFoundException("There is no region named '" + regionName + "'.");
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                if (region == null)
                    throw new ArgumentNullException("region");
                if (region.Name == null)
                    throw new InvalidOperationException("A region needs a name to be added.");
                if (_regions.ContainsKey(region.Name))
                    throw new ArgumentException("There is already a region named '" + region.Name + "'.", "region");
                _regions.Add(region.Name, region);
                region.RegionManager = _regionManager;
            }

            public bool ContainsRegionWithName(string regionName)
            {
                return regionName != null && _regions.ContainsKey(regionName);
            }
        }
    }
}
