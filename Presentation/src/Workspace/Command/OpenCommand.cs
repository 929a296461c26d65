/*
 * Shows an open-file dialog whose filters list every available file loader, preselecting the one
 * whose name contains "ufed dump". It then picks a loader for the chosen file and hands the file
 * and the loader's Guid to OpenFileCommand. The starting folder is shared by all instances: it is
 * seeded from the recent files list and replaced by the last chosen path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Logic.Services.FileLoad;
using Logic.Services.RecentFiles;

namespace Presentation.Workspace.Command
{
    public class OpenCommand : Core.ICommand
    {
        static string _lastPath;

        /// <summary>
        /// Runs once per process: the dialog starts in the folder of the first recent file, or on
        /// the desktop when there are no recent files.
        /// </summary>
        static OpenCommand()
        {
            IEnumerable<RecentFileConfiglet> files = RecentFilesService.GetRecentFiles();
            _lastPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            if (files.Any())
            {
                _lastPath = Path.GetDirectoryName(files.First().Path);
            }
        }

        #region ICommand Members

        public void Run()
        {
            IEnumerable<FileLoaderDescriptor> loaders = FileLoadService.AvailableFileLoaders;

            string filter;
            var loadersIndices = new Dictionary<FileLoaderDescriptor, Int32>();

            var builder = new StringBuilder();
            // Starts at 1 because OpenFileDialog.FilterIndex is one-based. For example, loaders A
            // (*.a) and B (*.b) produce "A|*.a|B|*.b" once the trailing pipe is trimmed, with
            // indices 1 and 2.
            int i = 1;
            foreach (FileLoaderDescriptor loader in loaders)
            {
                filter = String.Format("{0}|{1}|", loader.Name, loader.FileExtensions);
                builder.Append(filter);
                loadersIndices.Add(loader, i++);
            }
            filter = builder.ToString().TrimEnd('|');

            using (var openFileDialog = new OpenFileDialog { Filter = filter })
            {
                const string ufdDumpName = "ufed dump";
                // The name is lowercased before matching, so the check ignores case; when no
                // loader matches, the default pair supplies index 0.
                var ufdKeyValue = loadersIndices.FirstOrDefault(kvp => kvp.Key.Name.ToLower().Contains(ufdDumpName));
                openFileDialog.FilterIndex = ufdKeyValue.Value;

                if (_lastPath != null)
                {
                    openFileDialog.InitialDirectory = _lastPath;
                }
                if (openFileDialog.ShowDialog(Presentation.WorkspaceManager.MainWindowWin32) == DialogResult.OK)
                {
                    // Stored so the next Run uses it as the dialog's InitialDirectory.
                    _lastPath = openFileDialog.FileName;

                    //Open files feature
                    Guid loaderFileGuid;

                    FileLoaderDescriptor fileLoaderDescriptor = loadersIndices.Where(kvp => kvp.Value == openFileDialog.FilterIndex).FirstOrDefault().Key;
                    // The loader chosen through the filter is kept only if its extensions contain
                    // the file's extension exactly as typed. Otherwise every loader is searched
                    // with the lowercased extension (".JPG" becomes ".jpg"), then a loader with a
                    // fixed Guid is tried before the file is reported as unsupported.
                    if (fileLoaderDescriptor.FileExtensions.Contains(Path.GetExtension(_lastPath)))
                    {
                        loaderFileGuid = fileLoaderDescriptor.Guid;
                    }
                    else
                    {
                        var properLoader =
                            loaders.FirstOrDefault(c => c.FileExtensions.Contains(Path.GetExtension(_lastPath).ToLower()));
                        if (properLoader == null)
                        {
                            // Try locate by GUID
                            properLoader =
                                loaders.FirstOrDefault(x => x.Guid == new Guid("af5b030a-933c-459a-9159-297c39f0ac64"));
                            if (properLoader == null)
                            {   
                                MessageBox.Show(String.Format("File {0} is not supported!", openFileDialog.FileName));
                                return;
                            }
                        }

                        loaderFileGuid = properLoader.Guid;
                    }

                    var openFileCommand = new Presentation.Workspace.Command.OpenFileCommand(openFileDialog.FileName, loaderFileGuid, false);
                    openFileCommand.Run();
                }
            }
        }
        #endregion
    }
}
