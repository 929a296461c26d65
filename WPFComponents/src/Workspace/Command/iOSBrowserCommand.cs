/*
 * Opens the Apple device dump utility as a modal window over the main workspace window, and
 * reports whether its menu item should be enabled. The menu state depends on whether two
 * extraction executables exist under the application run path. Both paths are computed once, when
 * the class is first used.
 */
using System;
using System.IO;
using WPFComponents.Commands;
using WPFComponents.CommandStrip;
using WPFComponents.Core;
using WPFComponents.iOS;

namespace WPFComponents.Workspace.Command
{
    public class iOSBrowserCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// The utility is available only if both executables exist under the run path.
        /// </summary>
        public static readonly string iOSPhysicalPath = Path.Combine(global::Services.Application.ApplicationService.RunPath, @"iPhysicalExtraction\Physical\" + iOSPhysicalExtractionCommand.PHYSICAL_ASSEMBLY_NAME);
        /// <summary>
        /// Same layout as the physical path, but under the Logical folder and with the logical
        /// command's assembly name.
        /// </summary>
        public static readonly string iOSLogicalPath = Path.Combine(global::Services.Application.ApplicationService.RunPath, @"iPhysicalExtraction\Logical\" + iOSLogicalExtractionCommand.LOGICAL_ASSEMBLY_NAME);

        #endregion

        #region Methods

        public void Run()
        {
            // Allows only one copy of the utility window at a time.
            if (Windows.DefaultWindow.IsOpen) return;
            
            var defaultWindow = new Windows.DefaultWindow(Common.Resources.ResourceService.GetString("ClientWorkspaceDefaultMenuStripAppleDeviceDumpUtility"), 
                new Uri("pack://application:,,,/WPFComponents;component/Resources/iphone_app.png", UriKind.RelativeOrAbsolute));

            // Owned by the main window so it stays above it; with the taskbar button turned off it
            // appears only inside the application.
            defaultWindow.Owner = WorkspaceManager.MainWindow;
            defaultWindow.ShowInTaskbar = false;
            var view = new WPFComponents.Views.iOSExtractionView();
            // The view model is set on the view, not on the window, so the view's bindings resolve
            // against it.
            view.DataContext = new WPFComponents.ViewModels.iOSExtractionViewModel();
            defaultWindow.Content = view;
            defaultWindow.Width = 720;
            defaultWindow.Height = 420;
            defaultWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Blocks until the window closes; the dialog result is ignored.
            defaultWindow.ShowDialog();
        }

        /// <summary>
        /// Disables the menu item when either executable is missing.
        /// </summary>
        public static CommandItemStatus UpdateCommandStatusAppleDeviceDumpUtility(ICommandItem commandItem)
        {
            if (!IsAppleDeviceDumpUtilityAvailable())
            {
                return CommandItemStatus.Disabled;
            }

            return CommandItemStatus.Active;
        }

        private static bool IsAppleDeviceDumpUtilityAvailable()
        {
            // Both files are checked again on each status request, so the item becomes active once
            // both files appear.
            if (File.Exists(iOSPhysicalPath) && File.Exists(iOSLogicalPath))
                return true;
            return false;
        }

        #endregion
    }
}
