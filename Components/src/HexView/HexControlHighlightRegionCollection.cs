using System.Collections.Generic;

namespace Components.HexView
{
    /// <summary>
    /// List of highlight regions; Sort orders them by Offset, then Level.
    /// </summary>
    public class HexControlHighlightRegionCollection : List<HexControlHighlightRegion>
    {
        public HexControlHighlightRegionCollection()
        {
        }

        public HexControlHighlightRegionCollection(IEnumerable<HexControlHighlightRegion> regions)
            : base(regions)
        {
        }
    }
}
