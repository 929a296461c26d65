// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Keeps the program's regions, by name.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }
}
