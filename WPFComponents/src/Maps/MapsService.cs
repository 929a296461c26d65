using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using WPFComponents.ConfigurationSettings.ViewModels;
using WPFComponents.OfflineMaps;
using WPFComponents.Workspace;

namespace WPFComponents.Maps
{
    /// <summary>
    /// The map windows a map view may need before it shows: the choice of how maps are shown,
    /// asked once, and the warning that offline maps are chosen but not installed, until the user
    /// turns it off.
    /// </summary>
    public static class MapsService
    {
        public static void ShowChooseMapsWindow()
        {
            var configuration = ConfigurationHelper.ViewsConfiguration;
            if (!configuration.AskMapsViewMode)
            {
                return;
            }

            var window = WorkspaceManager.CreateWindow<MapViewModeWindow>();
            if (window.ShowDialog() == true)
            {
                configuration.AskMapsViewMode = false;
                configuration.Save();
            }
        }

        public static void ShowOfflineMapsInaccessibleWindow()
        {
            var offlineMaps = ServiceManager.Get<IOfflineMapPackageService>();
            if (offlineMaps == null || !offlineMaps.UseOfflineMaps || offlineMaps.IsDBInstalled ||
                !ConfigurationHelper.ViewsConfiguration.ShowOfflineMapsInaccessible)
            {
                return;
            }

            var window = WorkspaceManager.CreateWindow<OfflineMapsNotAccessibleWindow>();
            window.ShowDialog();
        }
    }
}
