// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A named place in the UI that holds views; some of them may be active.
    /// </summary>
    public interface IRegion
    {
        string Name { get; set; }

        /// <summary>
        /// The manager whose <see cref="IRegionManager.Regions"/> holds this region, or null.
        /// </summary>
        IRegionManager RegionManager { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionBehaviorCollection Behaviors { get; }

        /// <summary>
        /// Returns <see cref="RegionManager"/>.
        /// </summary>
        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);
    }
}
