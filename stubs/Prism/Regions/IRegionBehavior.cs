// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Something that works on a region once it is attached to it.
    /// </summary>
    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }
}
