/*
 * Exports TomTom trip log files from the active project's data store to a file the user picks.
 * Execute searches the data store's file systems for trip log nodes and shows a modal export
 * dialog whose view model supplies the target path. It then builds a TomTomFile for each node
 * through TomTomHelper and exports whatever could be built. The message shown depends on how many
 * nodes converted: all, some or none. Enabling comes from the inherited import trigger, whose
 * CanExecute requires an active loaded project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Presentation.Commands.Triggers.Base;
using Common.Resources;
using Services.Trace;
using System.Windows;
using Data.Store;
using Zalvetor.Common.Decryption.TomTom;
using Data.Files;
using Logic.Services.Project;
using TomTomUtil;
using WPFComponents.TomTom;
using Presentation.Workspace;

namespace Presentation.Commands.Triggers
{
    /// <summary>
    /// Reuses the import trigger's CanExecute and constructor settings; only Execute is replaced,
    /// and it never runs the import command.
    /// </summary>
    class TomtomExportCommandTrigger : TomtomImportCommandTrigger
    {
        #region Members

        /// <summary>
        /// Search pattern handed to each file system's Search to locate trip log files.
        /// </summary>
        private const string TomTomPattern = @"triplog.*\.dat";

        #endregion

        public override void Execute(object parameter)
        {
            DataStore store = ProjectService.ActiveProject.DataStore;
            // With no file systems there is nothing to search, so the user gets the same "no files
            // found" message as when the search comes up empty.
            if (!store.FileSystems.Any())
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportNoFilesFound"),
                    ResourceService.GetString("GlobalInfo"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                TraceService.Trace(TraceLevel.Info,"No filesystems were found.");
                return;
            }

            IEnumerable<Node> tomTomNodes = null;
            // Stops at the first file system with matches, so only that file system's trip logs
            // are exported; if none match, tomTomNodes holds the last file system's empty result.
            foreach (var fileSystem in store.FileSystems)
            {
                tomTomNodes = fileSystem.Search(TomTomPattern);
                if (tomTomNodes.Any()) break;
            }

            if (tomTomNodes == null || !tomTomNodes.Any())
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportNoFilesFound"),
                    ResourceService.GetString("GlobalInfo"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                TraceService.Trace(TraceLevel.Info, "No TomTom files were found.");
                return;
            }
            
            var exportTomTomViewModel = new ExportTomTomViewModel(ProjectService.ActiveProject);

            var exportTomTomWindow = new ExportTomTomWindow
            {
                Owner = WorkspaceManager.MainWindow,
                DataContext = exportTomTomViewModel
            };

            // ShowDialog returns a nullable bool; only an explicit true continues, so cancelling
            // or closing the window exports nothing.
            var result = exportTomTomWindow.ShowDialog();

            if (result.HasValue && result.Value)
            {
                var tomTomFiles = new List<TomTomFile>();
                foreach (var tomTomNode in tomTomNodes)
                {
                    try
                    {
                        // A node that yields null is dropped without a trace, while one that
                        // throws is traced; both count as failures in the comparison below.
                        var tomTomFile = TomTomHelper.CreateTomTomFile(tomTomNode);

                        if (tomTomFile != null)
                        {
                            tomTomFiles.Add(tomTomFile);
                        }
                    }
                    catch (Exception)
                    {
                        TraceService.Trace(TraceLevel.Error, "Can't export TomTom file {0}", tomTomNode.AbsolutePath);
                    }
                }
                
                // Example: 5 trip logs found and 3 converted gives 3 != 5 with 3 > 0, so the
                // partial branch exports the 3 and reports "3 out of 5".
                if (tomTomFiles.Count == tomTomNodes.Count())
                {
                    TomTomHelper.ExportFile(tomTomFiles, exportTomTomViewModel.FilePath);
                    MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportInformationExportedSuccessfully"),
                        ResourceService.GetString("GlobalInfo"),
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    TraceService.Trace(TraceLevel.Info, "TomTom information exported successfully.");
                }
                else if (tomTomFiles.Any())
                {
                    TomTomHelper.ExportFile(tomTomFiles, exportTomTomViewModel.FilePath);
                    MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportSomeFilesAreCorrupted", tomTomFiles.Count, tomTomNodes.Count()),
                                    ResourceService.GetString("GlobalWarning"),
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                    TraceService.Trace(TraceLevel.Warning, "{0} out of {1} trip log files were exported successfully.", tomTomFiles.Count, tomTomNodes.Count());
                }
                else
                {
                    // No file converted, so nothing is written to the chosen path.
                    MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportAllFilesAreCorrupted"),
                                    ResourceService.GetString("GlobalError"),
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                    TraceService.Trace(TraceLevel.Error, "The export process failed due to missing relevant information in the files.");
                }
            }
        }
    }
}
