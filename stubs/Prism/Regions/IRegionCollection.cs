// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Regions by name.
    /// </summary>
    public interface IRegionCollection
    {
        /// <summary>
        /// Throws KeyNotFoundException for a name that no region has.
        /// </summary>
        IRegion this[string regionName] { get; }

        /// <summary>
        /// Adds a named region and makes this collection's manager its <see cref="IRegion.RegionManager"/>.
        /// </summary>
        void Add(IRegion region);

        bool ContainsRegionWithName(string regionName);
    }
}
