// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System.Windows;

namespace Microsoft.Practices.Prism.Regions.Behaviors
{
    /// <summary>
    /// A region behavior that also works on the control that hosts the region.
    /// </summary>
    public interface IHostAwareRegionBehavior : IRegionBehavior
    {
        DependencyObject HostControl { get; set; }
    }
}
