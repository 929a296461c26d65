using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using Common.Resources;
using Data;
using Data.Files;
using Logic.Services.Project;
using Services.Logger;
using Services.Trace;
using Utils.Streams;
using WPFComponents.TomTom;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Exports the TomTom trip logs of the active project to an XML file: one File element per
    /// trip log, with its path in the project and its bytes in base64, for the import to decode.
    /// Enabled like the import.
    /// </summary>
    class TomtomExportCommandTrigger : TomtomImportCommandTrigger
    {
        /// <summary>
        /// Pattern passed to each filesystem's Search to find trip log files.
        /// </summary>
        internal const string TomTomPattern = @"triplog.*\.dat";

        public override void Execute(object parameter)
        {
            var project = ProjectService.ActiveProject;
            var tomTomNodes = FindTripLogs(project);
            if (tomTomNodes.Count == 0)
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportNoFilesFound"),
                    ResourceService.GetString("GlobalInfo"), MessageBoxButton.OK, MessageBoxImage.Information);
                TraceService.Trace(TraceLevel.Info, "No TomTom files were found.");
                return;
            }

            var exportTomTomViewModel = new ExportTomTomViewModel(project);
            var exportTomTomWindow = new ExportTomTomWindow { Owner = WorkspaceManager.MainWindow, DataContext = exportTomTomViewModel };
            if (exportTomTomWindow.ShowDialog() != true)
            {
                return;
            }

            int written;
            try
            {
                written = Export(tomTomNodes, exportTomTomViewModel.FilePath);
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                written = 0;
            }

            if (written == tomTomNodes.Count)
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportInformationExportedSuccessfully"),
                    ResourceService.GetString("GlobalInfo"), MessageBoxButton.OK, MessageBoxImage.Information);
                TraceService.Trace(TraceLevel.Info, "TomTom information exported successfully.");
            }
            else if (written > 0)
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportSomeFilesAreCorrupted", written, tomTomNodes.Count),
                    ResourceService.GetString("GlobalWarning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                TraceService.Trace(TraceLevel.Warning, "{0} out of {1} trip log files were exported successfully.", written, tomTomNodes.Count);
            }
            else
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandTomTomExportAllFilesAreCorrupted"),
                    ResourceService.GetString("GlobalError"), MessageBoxButton.OK, MessageBoxImage.Error);
                TraceService.Trace(TraceLevel.Error, "The export process failed due to missing relevant information in the files.");
            }
        }

        /// <summary>
        /// The trip logs of the first file system that has any.
        /// </summary>
        internal static IList<Node> FindTripLogs(ProjectState project)
        {
            foreach (var fileSystem in project.DataStore.FileSystems)
            {
                var nodes = fileSystem.Search(TomTomPattern).Where(n => (n.Type & NodeType.File) != 0).ToList();
                if (nodes.Count > 0)
                {
                    return nodes;
                }
            }
            return new List<Node>();
        }

        /// <summary>
        /// Writes the trip logs that have data and returns how many; empty ones are left out.
        /// </summary>
        internal static int Export(IEnumerable<Node> tripLogs, string path)
        {
            int written = 0;
            using (var writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("TomTomExport");
                foreach (var node in tripLogs)
                {
                    if (node.Data == null || node.Size == 0)
                    {
                        TraceService.Trace(TraceLevel.Error, "Can't export TomTom file {0}", node.AbsolutePath);
                        continue;
                    }

                    var bytes = StreamUtil.ReadBytes(node.Data, 0, node.Data.Length);

                    writer.WriteStartElement("File");
                    writer.WriteAttributeString("Path", node.AbsolutePath);
                    writer.WriteString(Convert.ToBase64String(bytes));
                    writer.WriteEndElement();
                    written++;
                }
                writer.WriteEndElement();
            }
            return written;
        }
    }
}
