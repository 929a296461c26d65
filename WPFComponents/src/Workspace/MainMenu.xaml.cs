using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WPFComponents.Core;
using Services.Trace;
using Logic.Services.Project;
using Infrastructure.Events.Project;
using Services.UILocalization;
using Common.Resources;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

namespace WPFComponents.Workspace
{
    public partial class MainMenu : UserControl
    {        
        /// <summary>
        /// The menu items are declared in the XAML and take their text from their commands; the
        /// groups, and the commands that bring no text, get theirs here.
        /// </summary>
        public MainMenu()
        {
            InitializeComponent();

            fileMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripFile");
            viewMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripView");
            extractMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripExtract");
            toolsMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTools");
            pythonMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPython");
            pluginsMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPlugins");
            helpMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripHelp");
            tomtomSubMenu.Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTomTom");
            supportedAppsMenu.Header = ResourceService.GetString("SupportedApps_D");
            downloadTranslationPack.Header = ResourceService.GetString("DownloadTranslationPack_D");
            installTranslationPack.Header = ResourceService.GetString("InstallTranslationPackFromFile_D");
            updateOfflineMaps.Header = ResourceService.GetString("ML_InstallOfflineMapsTitle");

            // The commands' keys work anywhere in the window that holds the menu.
            Loaded += (sender, e) => AddGestures(menu.Items, Window.GetWindow(this));
        }

        private static void AddGestures(ItemCollection items, Window window)
        {
            foreach (var item in items.OfType<MenuItem>())
            {
                // Setting the same window again adds nothing.
                WPFComponents.Commands.AddGesturesInputBindings.SetTarget(item, window);
                AddGestures(item.Items, window);
            }
        }
    }
}
