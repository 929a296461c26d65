using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Common.Resources;
using Data;
using Logic.Services.Project;
using Services.Logger;
using Services.Trace;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.TomTom;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Imports the trip logs of a TomTom export back into the active loaded project. The export's
    /// files must belong to the project. Turning a trip log into journeys needs the TomTom
    /// trip-log decryption, which is not part of this program, so no file decodes and the user is
    /// told so.
    /// </summary>
    class TomtomImportCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        public TomtomImportCommandTrigger()
        {
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            var project = ProjectService.ActiveProject;
            if (project == null)
            {
                return;
            }

            var importTomTomViewModel = new ImportTomTomViewModel();
            var importTomTomWindow = new ImportTomTomWindow { DataContext = importTomTomViewModel, Owner = WorkspaceManager.MainWindow };
            if (importTomTomWindow.ShowDialog() != true)
            {
                return;
            }

            IList<string> paths;
            try
            {
                paths = ReadExportedPaths(importTomTomViewModel.FilePath);
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                paths = new List<string>();
            }

            if (CountProjectFiles(project, paths) == 0)
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomImportInvalidProject"),
                    ResourceService.GetString("GlobalError"), MessageBoxButton.OK, MessageBoxImage.Error);
                TraceService.Trace(TraceLevel.Warning, "TomTom file doesn't match active project.");
                return;
            }

            MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomImportErrorDecryptingAllFiles"),
                ResourceService.GetString("GlobalError"), MessageBoxButton.OK, MessageBoxImage.Error);
            TraceService.Trace(TraceLevel.Error, "TomTom trip logs can't be decrypted: no trip-log decryption is available.");
        }

        /// <summary>
        /// The project paths of the trip logs in an export written by TomtomExportCommandTrigger.
        /// </summary>
        internal static IList<string> ReadExportedPaths(string exportFile)
        {
            var document = XDocument.Load(exportFile);
            return document.Root == null
                ? new List<string>()
                : document.Root.Elements("File").Select(e => (string)e.Attribute("Path")).Where(p => !string.IsNullOrEmpty(p)).ToList();
        }

        /// <summary>
        /// How many of the paths name a file of the project.
        /// </summary>
        internal static int CountProjectFiles(ProjectState project, IEnumerable<string> paths)
        {
            var projectPaths = new HashSet<string>(project.DataStore.FileSystems.SelectMany(fs => fs.GetAllNodes()).Select(n => n.AbsolutePath));
            return paths.Count(projectPaths.Contains);
        }
    }
}
