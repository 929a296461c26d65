/*
 * Exports the trip log files found in the active project's data store into one output file chosen
 * by the user. It searches the project's file systems for matching names, then shows a modal
 * export window whose view model supplies the target path. Each found node is converted into a
 * file item, and every item that converted is written out. The result is reported as full success,
 * partial success with counts, or total failure, each with a message box and a trace entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Resources;
using Zalvetor.Common.Decryption.TomTom;
using Data.Files;
using Utils.Collections;
using TomTomUtil;
using WPFComponents.TomTom;
using Logic.Services.Project;
using Services.Trace;
using Zalvetor.Common.Resources;
using Presentation.Core;

namespace Presentation.Workspace.Command
{
    public class TomTomExportCommand : ICommand
    {
        /// <summary>
        /// Name pattern for trip log files, passed to each file system's Search; how it matches is
        /// up to that method.
        /// </summary>
        private const string TomTomPattern = "triplog.*\\.dat";

        public void Run()
        {
            var store = ProjectService.ActiveProject.DataStore;
            // With no file systems there is nothing to search, so the user gets the same "no files
            // found" message as when a search finds nothing.
            if (!store.FileSystems.Any())
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportNoFilesFound"), ResourceService.GetString("GlobalInfo"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                TraceService.Trace(TraceLevel.Info, "No filesystems were found.");
                return;
            }

            // Only the first file system with at least one match is used, and later ones are not
            // searched; if none matches, this holds the empty result of the last one searched.
            IEnumerable<Node> tomTomFiles = null;
            foreach (FileSystem fileSystem in store.FileSystems)
            {
                tomTomFiles = fileSystem.Search(TomTomPattern);
                if (tomTomFiles.Any())
                    break;
            }

            // Reached with an empty result when no file system had a match, so no export window is
            // shown.
            if (tomTomFiles == null || !tomTomFiles.Any())
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportNoFilesFound"), ResourceService.GetString("GlobalInfo"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                TraceService.Trace(TraceLevel.Info, "No TomTom files were found.");
                return;
            }

            // The view model collects the export target; its FilePath is read only after the
            // window returns true.
            var model = new ExportTomTomViewModel(ProjectService.ActiveProject);
            var window = new ExportTomTomWindow { DataContext = model, Owner = WorkspaceManager.MainWindow };
            var dialogResult = window.ShowDialog();
            // ShowDialog gives null or false when the window closes without confirming; either
            // ends the command before any file is converted.
            if (dialogResult == null || !(bool)dialogResult)
            {
                return;
            }

            var tomTomFileItems = new List<TomTomFile>();
            // Each node is converted on its own, so one unreadable file does not stop the rest; a
            // null result or an exception leaves the node out, and the exception is only traced.
            foreach (Node node in tomTomFiles)
            {
                try
                {
                    TomTomFile tomTomFile = TomTomHelper.CreateTomTomFile(node);
                    if (tomTomFile != null)
                    {
                        tomTomFileItems.Add(tomTomFile);
                    }
                }
                catch (Exception)
                {
                    TraceService.Trace(TraceLevel.Error, "Can't export TomTom file {0}", node.AbsolutePath);
                }
            }

            // Comparing counts picks the outcome: 5 found and 5 converted is full success; 3 of 5
            // still writes the 3 and warns with both counts; 0 of 5 writes nothing and shows an
            // error.
            if (tomTomFileItems.Count == tomTomFiles.Count())
            {
                TomTomHelper.ExportFile(tomTomFileItems, model.FilePath);
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportInformationExportedSuccessfully"), ResourceService.GetString("GlobalInfo"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                TraceService.Trace(TraceLevel.Info, "TomTom information exported successfully.");
            }
            else if (tomTomFileItems.Any())
            {
                TomTomHelper.ExportFile(tomTomFileItems, model.FilePath);
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportSomeFilesAreCorrupted", tomTomFileItems.Count, tomTomFiles.Count()), ResourceService.GetString("GlobalWarning"),
                    MessageBoxButton.OK, MessageBoxImage.Warning);

                TraceService.Trace(TraceLevel.Warning, "{0} out of {1} trip log files were exported successfully.", tomTomFileItems.Count, tomTomFiles.Count());
            }
            else
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportAllFilesAreCorrupted"), ResourceService.GetString("GlobalError"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                TraceService.Trace(TraceLevel.Error, "The export process failed due to missing relevant information in the files.");
            }
        }
    }
}
