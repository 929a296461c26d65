/*
 * Base for the export commands: Run shows a save dialog with the subclass's filter, starting in
 * the active project's folder when a project is open. It then passes the chosen path to the
 * subclass's Export. ExportData carries the table and title that a GetExportTableDelegate
 * supplies.
 */
using System.IO;
using Common.Resources;
using Components.TableView.Model;
using Logic.Services.Project;
using Services.Logger;
using WPFComponents.Core;
using System.Windows.Forms;

namespace WPFComponents.CommandStrip.Attachers.Export
{
    internal abstract class ExportToBase : ICommand
    {
        public void Run()
        {
            var saveFileDialog = new SaveFileDialog { Filter = Filter };

            FileDialog fileDialog = saveFileDialog;

            if (ProjectService.ActiveProject != null)
            {
                string projectFilePath = ProjectService.ActiveProject.FilePath;
                fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(projectFilePath);
            }

            // Cancelling the dialog exports nothing.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Export(fileDialog.FileName);
                }
                catch (PathTooLongException exc)
                {
                    // Only a path that is too long is handled here, by logging it and showing a
                    // message; other exceptions propagate out of Run.
                    string message = ResourceService.GetString("PresentationCommandStripAttachersExportPathTooLongMessage");
                    string caption = ResourceService.GetString("PresentationCommandStripAttachersExportPathTooLongCaption");
                    ServiceLog.Error(exc);
                    MessageBox.Show(message, caption);
                }
            }
        }

        protected abstract void Export(string path);

        protected abstract string Filter
        {
            get;
        }

        public delegate ExportData GetExportTableDelegate();
        public class ExportData
        {
            public IReadOnlyTable Table { get; set; }

            public string Title { get; set; }
        }
    }
}
