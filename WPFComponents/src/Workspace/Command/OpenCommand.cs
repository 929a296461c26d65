/*
 * Shows a file-open dialog whose filters come from the available file loaders, then picks a loader
 * for the chosen file and runs an OpenFileCommand with it. The filter order maps to a 1-based
 * filter index, so the filter left selected identifies a loader. The last-used path is static,
 * shared by all instances and seeded from the most recent file when the class is first used.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Logic.Services.FileLoad;
using Logic.Services.RecentFiles;
using Utils.LongPaths;
using WPFComponents.Core;

namespace WPFComponents.Workspace.Command
{
    public class OpenCommand : ICommand
    {
        /// <summary>
        /// Defaults to the desktop; the static constructor replaces it with the directory of the
        /// first recent file when that list is not empty.
        /// </summary>
        private static string _lastPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        static OpenCommand()
        {
            var lastFiles = RecentFilesService.GetRecentFiles();
            if (lastFiles.Any())
            {
                _lastPath = LongPath.GetDirectoryName(lastFiles.First().Path);
            }
        }

        public void Run()
        {
 			IEnumerable<FileLoaderDescriptor> loaders = FileLoadService.AvailableFileLoaders;
            Dictionary<FileLoaderDescriptor, int> loaderIndexes = new Dictionary<FileLoaderDescriptor, int>();
            var sb = new StringBuilder();
            // Starts at 1 because the dialog's FilterIndex is 1-based.
            int index = 1;
            foreach (var loader in loaders)
            {
                // Each loader adds a "name|pattern|" pair; for loaders A and B this gives
                // "A|*.a|B|*.b" once the trailing pipe is trimmed.
                var str = string.Format("{0}|{1}|", loader.Name, loader.FileExtensions);
                sb.Append(str);
                loaderIndexes.Add(loader, index++);
            }
            var types = sb.ToString().TrimEnd('|');

            using (var ofd = new OpenFileDialog { Filter = types })
            {
                // Preselects the filter of this loader when it is available.
                if(loaderIndexes.Any( kvp=> kvp.Key.Guid == Guid.Parse("d6abfc9a-1393-4a93-9290-65708d75e652")))
                    ofd.FilterIndex = loaderIndexes.First(kvp => kvp.Key.Guid == Guid.Parse("d6abfc9a-1393-4a93-9290-65708d75e652")).Value;

                if (_lastPath != null)
                    ofd.InitialDirectory = _lastPath;
                // Stays set while the dialog is open and is cleared again on both exit paths
                // below.
                WorkspaceManager.DoNotListen = true;
                if (ofd.ShowDialog(WorkspaceManager.MainWindowWin32) == DialogResult.OK)
                {
                    _lastPath = ofd.FileName;
                    Guid guid;
                    var descriptor = loaderIndexes.Where(kvp => kvp.Value == ofd.FilterIndex).FirstOrDefault();
                    // The loader of the selected filter is used only if it is a real loader that
                    // lists the file's extension.
                    if (descriptor.Key.Extensions.Contains("*" + Path.GetExtension(_lastPath)) && descriptor.Key.IsRealLoader)
                        guid = descriptor.Key.Guid;
                    else 
                    {
                        // Otherwise any real loader matching the lower-cased extension is used,
                        // then a fixed fallback loader; with neither, the file is reported as
                        // unsupported.
                        var resLoader =
                            loaders.FirstOrDefault(
                                c =>
                                c.IsRealLoader && c.Extensions.Contains("*" + Path.GetExtension(_lastPath).ToLower()));
                        if (resLoader == null)
                        {
                            resLoader = loaders.FirstOrDefault(x => x.Guid == Guid.Parse("af5b030a-933c-459a-9159-297c39f0ac64"));
                            if (resLoader == null)
                            {
                                MessageBox.Show(string.Format("File {0} is not supported!", ofd.FileName));
                                WorkspaceManager.DoNotListen = false;
                                return;
                            }
                        }
                        guid = resLoader.Guid;
                    }
                    var cmd = new OpenFileCommand(ofd.FileName, guid, false);
                    cmd.Run();
                }
                WorkspaceManager.DoNotListen = false;
            }
        }
    }
}
