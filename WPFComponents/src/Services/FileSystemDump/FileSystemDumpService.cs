/*
 * Copies the file systems of the active project, or one chosen node, out to the local disk as a
 * folder tree, as a zip archive or as a single file. Each public entry point asks the user for a
 * target, checks path lengths against MAX_FILEPATH, gets a cancellation token for the project and
 * starts a background task. For folder and zip dumps that task runs DumpFileSystemInternal. It
 * first counts clusters to set the progress bar, then walks the nodes through DumpNodes, which
 * creates folders with EnsureDirectory and copies file streams. Skipped nodes are counted in
 * static fields that are reset at the start of each dump and read afterwards to build the result
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Zalvetor.Common.UI.WPF.Dialogs;
using Data;
using Data.Files;
using Logic.Services.Project;
using WPFComponents.Core;
using Services.UILocalization;
using WPFComponents.Workspace;
using WPFComponents.Services.StatusBar;
using Services.Configuration;
using Services.FileSystemDump;
using Services.Helpers;
using Services.IsolatedStorage;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using Utils.Collections;
using Utils.Streams;
using Common.Resources;

namespace WPFComponents.Services.FileSystemDump
{
    /// <summary>
    /// The service which supports the dumping of a file system.
    /// </summary>
    public static class FileSystemDumpService
    {
        /// <summary>
        /// The chosen target path, the longest computed output path, each file path and each
        /// sanitized name are all checked against this limit. A path over it is refused, warned
        /// about or skipped, depending on where it is checked.
        /// </summary>
        private const int MAX_FILEPATH = 250;
        /// <summary>
        /// Name of the isolated-storage folder where a zip dump is first written as plain files,
        /// before it is compressed and deleted.
        /// </summary>
        private const string TEMP_DUMP_ZIP_DIR_NAME = "TempDumpZip";

        /// <summary>
        /// Result of EnsureDirectory. Override also covers a folder that was just created. Skip and
        /// Cancel come from the user's answer when the folder already exists. TooLong covers any
        /// exception thrown while checking or creating the folder.
        /// </summary>
        private enum ExistingDirectoryOperation
        {
            Override,   //Overrite the existing directory.
            Skip,       //Skip the creation of the directory.
            Cancel,     //Cancel the dumping,
            TooLong,    //The path is too long
        }
        /// <summary>
        /// Read once, when the class is first used. MaxFilePath takes its naming options from this
        /// field, while DumpFileSystemInternal reads the section again for every dump.
        /// </summary>
        private static readonly FileSystemDumpConfiguration FileSystemDumpConfiguration = ConfigurationService.GetSection<FileSystemDumpConfiguration>();

        /// <summary>
        /// Count the nodes left out of the latest dump. DumpFileSystemInternal resets them at its
        /// start, and the Dump methods read them afterwards to choose between the success message
        /// and the result message. They are static, so every dump writes to the same pair.
        /// </summary>
        private static int _skippedDirectories;
        private static int _skippedFiles;

        #region Helpers

            /// <summary>
            /// Get the file systems in the active project.
            /// </summary>
            private static FileSystem[] GetActiveProjectFileSystems()
            {
                // The result is an empty array when there is no active project or when reading its
                // file systems throws. DumpActiveProject treats that as nothing to dump.
                var fileSystems =  new FileSystem[]{};

                var activeProject = ProjectService.ActiveProject;

                if (activeProject == null)
                    return fileSystems;

                try
                {
                    fileSystems = activeProject.DataStore.FileSystems.ToArray();
                }
                catch
                {
                }

                return fileSystems;
            }

        #endregion

        #region Dump actions

            /// <summary>
            /// Dump all file systems in the active project.
            /// </summary>
            public static void DumpActiveProject()
            {
                var activeProject = ProjectService.ActiveProject;

                var fileSystems = GetActiveProjectFileSystems();
                // With nothing to dump, only a verbose trace is written and no dialog is shown.
                if (fileSystems.Length == 0)
                {
                    TraceService.Trace(TraceLevel.Verbose, "No filesystems to dump.");
                    return;
                }

                string path = SelectFolder();

                if (path == null)
                {
                    return;
                }

                // A chosen folder over the limit is refused outright. Deeper output paths that are
                // too long only lead to the yes/no warning below.
                if (path.Length > MAX_FILEPATH)
                {
                    MessageBox.Show(String.Format(ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPathTooLong")), ResourceService.GetString("FileSystemDumpServiceWarningLongPathTitle"));
                    return;
                }               

                // MaxFilePath gives the longest path each file system would produce under the
                // chosen folder. If any of them exceeds the limit and the user answers No, the
                // dump is abandoned. If the user answers Yes, the dump goes ahead and the overlong
                // files or folders are skipped and counted one by one.
                var maxFilePathString = fileSystems.Select(fs => MaxFilePath(fs, path)).Any(maxFilePath => maxFilePath.Length > MAX_FILEPATH);
                if (maxFilePathString && MessageBox.Show(ResourceService.GetString("FileSystemDumpServiceWarningLongPath"), ResourceService.GetString("FileSystemDumpServiceWarningLongPathTitle"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {                    
                    return;
                }                           

                // If the cancellation service returns None, no dump is started and nothing is
                // shown to the user. Otherwise the dump runs on a background task that this token
                // can cancel.
                var token = ProjectTaskCancellationService.GetToken(activeProject);
                if (token != CancellationToken.None)
                    Task.Factory.StartNew(() => Dump(fileSystems, path, token), token);
            }

            /// <summary>
            /// Runs on the background task for DumpActiveProject. It creates the target folder and
            /// dumps every file system into it.
            /// </summary>
            private static void Dump(IEnumerable<Node> nodes, string path, CancellationToken token)
            {
                Directory.CreateDirectory(path);
                DumpFileSystemInternal(nodes, path, token);

                // With no skipped directories or files the success text is shown; otherwise the
                // text gets both counts.
                string message = _skippedDirectories == 0 && _skippedFiles == 0
                    ? ResourceService.GetString("FileSystemDumpServiceSuccessText")
                    : ResourceService.GetString("FileSystemDumpServiceResultText", _skippedDirectories, _skippedFiles);

                // If the user answers Yes, the target folder opens in Explorer. Any failure to
                // start Explorer is ignored.
                if (MessageService.Show(message, ResourceService.GetString("FileSystemDumpServiceConfirm"), MessageInput.Yes | MessageInput.No, MessageType.Question) == MessageResponse.Yes)
                {
                    try
                    {
                        if (Directory.Exists(path))
                            System.Diagnostics.Process.Start("explorer.exe", path);
                    }
                    catch (Exception) { }
                }
            }

            /// <summary>
            /// Dump the given file system.
            /// </summary>
            /// <param name="selectedNode">The selected file system node.</param>
            /// <param name="dumpToZip">Whether to dump \ compress.</param>
            /// <param name="projectState">The project state of <see cref="selectedNode"/>.</param>
            public static void Dump(Node selectedNode, bool dumpToZip, ProjectState projectState)
            {
                // A zip dump asks for a .zip file name that defaults to the node name; any other
                // dump asks for a folder. Null from either dialog means the user cancelled or the
                // dialog failed.
                string path = dumpToZip ? SelectFilePath(selectedNode.Name) : SelectFolder();

                if (path == null)
                {
                    return;
                }

                if (path.Length > MAX_FILEPATH)
                {
                    MessageService.Show(ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPathTooLong"), ResourceService.GetString("FileSystemDumpServiceWarningLongPathTitle"));
                    return;
                }

                var maxFilePathString = MaxFilePath(selectedNode, path);
                if (maxFilePathString.Length > MAX_FILEPATH && MessageBox.Show(ResourceService.GetString("FileSystemDumpServiceWarningLongPath"), ResourceService.GetString("FileSystemDumpServiceWarningLongPathTitle"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }

                // Without a project state, the dump runs with CancellationToken.None and cannot be
                // cancelled. With a project state, a None token from the service stops the dump
                // and only logs an error.
                var token = CancellationToken.None;
                if (projectState != null)
                {
                    token = ProjectTaskCancellationService.GetToken(projectState);
                }

                if (projectState == null || token != CancellationToken.None)
                {
                    Task.Factory.StartNew(() => Dump(selectedNode, path, dumpToZip, token), token);
                    return;
                }

                ServiceLog.Error("Cannot dump files. Check project state and cancellation service.");
            }

            /// <summary>
            /// Show a dialog to select a folder.
            /// </summary>
            private static string SelectFolder()
            {
                // Returns null when the dialog is cancelled, when it returns an empty path, or
                // when it throws; an exception is logged and not rethrown.
                try
                {
                    var browseDialog = new WpfFolderBrowserDialog();
                    // ShowDialog returns a nullable bool, and GetValueOrDefault treats null as a
                    // cancel.
                    if (browseDialog.ShowDialog().GetValueOrDefault() && !String.IsNullOrEmpty(browseDialog.SelectedPath))
                    {
                    	return browseDialog.SelectedPath;
                    }

                    ServiceLog.Warning("User canceled dump");
                }
                catch (Exception e)
                {
                    ServiceLog.Error(e);
                }
                return null;
            }

            /// <summary>
            /// Show a dialog to select a file path and name.
            /// </summary>
            /// <param name="nodeName">The current node name (file system name). It will be the default zip name and initial location.</param>
            private static string SelectFilePath(string nodeName)
            {
                // For example, the node name "Disk:1" gives "Disk1.zip" through MakeValidFileName.
                // A null or empty name leaves the dialog without a default name.
                string defaultZipName = String.IsNullOrEmpty(nodeName) ? "" : MakeValidFileName(nodeName + ".zip");
                try
                {
                    // The filter limits the dialog to .zip files.
                    var dlg = new SaveFileDialog {Filter = "Zip Files (*.zip)|*.zip", FileName = defaultZipName};

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        if (String.IsNullOrEmpty(dlg.FileName))
                        {
                            TraceService.Trace(TraceLevel.Warning, "User canceled dump");
                            return null;
                        }
                        return dlg.FileName;
                    }
                }
                catch (Exception exc)
                {
                    // A PathTooLongException is shown to the user. Any other failure is only
                    // logged and traced. In both cases the method returns null.
                    if (exc is PathTooLongException)
                    {
                        MessageService.Show(ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPathTooLong"), ResourceService.GetString("FileSystemDumpServiceWarningLongPathTitle"));
                        TraceService.Trace(TraceLevel.Warning, ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPathTooLong"));
                    }
                    else
                    {
                        ServiceLog.Error(String.Format("FileSystemDump.SelectFilePath(): {0}", exc.StackTrace));
                        TraceService.Trace(TraceLevel.Warning, exc.Message);
                    }                    
                }

                return null;
            }

            /// <summary>
            /// Generates a valid file-name by removing all invalid signs.
            /// </summary>
            public static string MakeValidFileName(string filename)
            {
                string retVal = filename;
                // Splitting on every invalid file-name character and dropping the empty pieces
                // removes those characters, so "a<b>?.zip" becomes "ab.zip". The result is then
                // cut to MAX_FILEPATH characters, and on a very long name that cut can remove the
                // extension.
                retVal = String.Concat(retVal.Split(Path.GetInvalidFileNameChars(), StringSplitOptions.RemoveEmptyEntries));
                if (retVal.Length > MAX_FILEPATH)
                    retVal = retVal.Substring(0, MAX_FILEPATH);
                
                return retVal;
            }
            /// <summary>
            /// Shows 'Save As' dialog set to the given file name.
            /// </summary>
            private static string SaveAs(string originalFileName)
            {
                // The dialog starts on the node's own name.
                var dlg = new SaveFileDialog {FileName = originalFileName};

                string originalExtension = "";
                try
                {
                    // Path.GetExtension can throw on a name with invalid characters. The extension
                    // then stays empty, and only the all-files filter is offered.
                    originalExtension = Path.GetExtension(originalFileName);
                }
                catch
                {
                }

                string filter = "";
                if (!string.IsNullOrEmpty(originalExtension) && originalExtension.StartsWith("."))
                {
                    // For "notes.txt" the filter becomes ".txt File (*.txt)|*.txt|All files
                    // (*.*)|*.*", so the original extension is the first choice in the dialog.
                    filter = string.Format("{0} File (*{0})|*{0}|", originalExtension);
                }
                filter += "All files (*.*)|*.*";
                dlg.Filter = filter;
                // Null here tells DumpSingleNode that the user cancelled.
                string restoredPath = dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;

                if (string.IsNullOrEmpty(restoredPath))
                {
                    TraceService.Trace(TraceLevel.Warning, "User canceled dump");
                    return null;
                }
                return restoredPath;
            }

            /// <summary>
            /// Dump a single node - only the contents of the node - without osPath or that of the node's children.
            /// </summary>
            /// <param name="selectedNode">The selected node.</param>
            /// <param name="projectState">The project state of <see cref="selectedNode"/>.</param>
            public static void DumpSingleNode(Node selectedNode, ProjectState projectState)
            {
                // Only this node's own data is written, to one chosen file; its children are not
                // dumped.
                var path = SaveAs(selectedNode.Name);
                if (path == null)
                    return;

                var token = CancellationToken.None;
                if (projectState != null)
                {
                    token = ProjectTaskCancellationService.GetToken(projectState);
                }

                // As in Dump, a missing project state runs the copy without cancellation. A None
                // token for a known project drops the request without any message.
                if (projectState == null || token != CancellationToken.None)
                {
                    Task.Factory.StartNew(() => DumpSingleNodeInternal(selectedNode, path, token), token);
                }
            }
        #endregion

        #region Internals

        /// <summary>
        /// Copy the node into the target path.
        /// </summary>
        private static void DumpSingleNodeInternal(Node file, string targetPath, CancellationToken token)
        {
            // Keep the role of this method clear---copy on file. Use other methods.
            var nodeSize = SizeInClusters(file.Size);

            // The progress total is the node size in clusters, but this method reports no work
            // against it, so the bar only shows that the task is running until Done is called.
            var progress = StatusBarService.CreateProgressMonitor();
            try
            {
                // Working is set for the length of the copy and cleared in the finally block, even
                // if the copy throws.
                WorkspaceManager.Working = true;
                progress.BeginTask(ResourceService.GetString("ClientServicesFileSystemDumpFileSystemDumpServiceDumpingFileSystem"), nodeSize, false);
                
                // A node without data produces an empty file. FileMode.Create overwrites any
                // existing file at the target.
                Stream fileStream = (Stream)file.Data ?? new MemoryStream(new byte[0]);
                using (var writeStream = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    fileStream.CopyToStream(writeStream);

                // The timestamps are applied only after the using block has closed the write
                // stream.
                SetFileTimes(targetPath, file);
            }
            finally
            {
                progress.Done();
                WorkspaceManager.Working = false;
            }

            TraceService.Trace(TraceLevel.Verbose, "Done dumping");
        }

        /// <summary>
        /// Dump the file system to the given path.
        /// </summary>
        /// <param name="selectedNode">The selected file system.</param>
        /// <param name="basePath">The target path.</param>
        /// <param name="dumpToZip">Whether to dump \ compress.</param>
        private static void Dump(Node selectedNode, string basePath, bool dumpToZip, CancellationToken token)
        {
            var fileSystem = selectedNode;

            if (dumpToZip)
            {
                // In a zip dump basePath is the archive file, so the folder that holds it is
                // created instead. A path with no folder part ends the dump without any message.
                var saveFilePath = Path.GetDirectoryName(basePath);
                if (String.IsNullOrEmpty(saveFilePath))
                {
                    return;
                }
                if (!Directory.Exists(saveFilePath))
                {
                    Directory.CreateDirectory(saveFilePath);
                }
            }
            else
            {
                Directory.CreateDirectory(basePath);
            }

            if (dumpToZip)
            {
                // The zip branch dumps into a temporary folder and then compresses it to basePath.
                // The folder branch writes straight under basePath.
                DumpFileSystemInternalAndZip(new[] { fileSystem }, basePath, token);
            }
            else
            {
                DumpFileSystemInternal(new[] { fileSystem }, basePath, token);
            }

            // The counters were set by the dump that has just run and decide which message the
            // user sees.
            string message = _skippedDirectories == 0 && _skippedFiles == 0
                ? ResourceService.GetString("FileSystemDumpServiceSuccessText")
                : ResourceService.GetString("FileSystemDumpServiceResultText", _skippedDirectories, _skippedFiles);

            if (MessageService.Show(message, ResourceService.GetString("FileSystemDumpServiceConfirm"), MessageInput.Yes|MessageInput.No, MessageType.Question) == MessageResponse.Yes)
            {
                try
                {
                    // For a folder dump Explorer opens that folder. For a zip dump it opens the
                    // folder holding the archive, and only if the archive was written.
                    if (!dumpToZip && Directory.Exists(basePath))
                        System.Diagnostics.Process.Start("explorer.exe", basePath);
                    else if (dumpToZip && File.Exists(basePath))
                        System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(basePath));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Return the maximum file path inside a node recursivly (will only check nodes that are directories).
        /// </summary>
        /// <param name="selectedNode">The file system to check.</param>
        /// <param name="basePath">The target path.</param>
        private static string MaxFilePath(Node selectedNode, string basePath)
        {
            string basePathForChilds;
            // Builds this node's output path from its safe name and recurses into its children,
            // returning the longest path string found. For example, the base "C:\Out" and a node
            // "fs" with children "a" and "bb" give "C:\Out\fs\bb".
            var safename  = NodeUtils.GetSafeName(selectedNode, selectedNode.Name, FileSystemDumpConfiguration.MarkDeletedFiles, FileSystemDumpConfiguration.RenageDuplicateFiles, true);
            try
            {
                basePathForChilds = Path.Combine(basePath, safename);
            }
            catch (Exception ex)
            {
                // When Path.Combine rejects the safe name, its invalid characters are stripped
                // before combining and the error is logged.
                basePathForChilds = Path.Combine(basePath, MakeValidFileName(safename));
                ServiceLog.Error(ex);
            }
            if (selectedNode.Children.Count > 0)
            {
                // Every child is visited whatever its type, and the longest child path is
                // returned. A node without children returns its own path.
                return selectedNode.Children.Select(node => MaxFilePath(node, basePathForChilds)).OrderByDescending(c => c.Length).First();
            }
            return basePathForChilds;
        }

        /// <summary>
        /// Counts a node and all of its descendants as skipped. A file with no children adds to
        /// _skippedFiles; any other node adds to _skippedDirectories. For example, a folder holding
        /// two files and one empty subfolder adds 2 directories and 2 files.
        /// </summary>
        private static void AddInternalSkipped(Node node)
        {
            if (node.Type.HasFlag(NodeType.File) &&
                node.Children.Count == 0)
            {
                _skippedFiles++;
            }
            else
            {
                _skippedDirectories++;
            }

            foreach (var child in node)
            {
                AddInternalSkipped(child);
            }
        }

        /// <summary>
        /// Dump the file system nodes to the given path.
        /// </summary>
        /// <param name="rootNodes">The root nodes to dump with all their children.</param>
        /// <param name="path">The target path to dump to.</param>
        private static void DumpFileSystemInternal(IEnumerable<Node> rootNodes, string path, CancellationToken token, bool showSuccessMessage = true, bool shortName = false)
        {
            // Runs on the background task. The worker thread gets the application's UI culture,
            // which culture-dependent lookups on that thread then use.
            var progress = StatusBarService.CreateProgressMonitor();
            Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
            // Both counters start at zero for every call, including each root in a zip dump.
            _skippedFiles = 0;
            _skippedDirectories = 0;

            int totalClusters;
            try
            {
                WorkspaceManager.Working = true;
                progress.BeginTask(ResourceService.GetString("ClientServicesFileSystemDumpFileSystemDumpServiceCountingFiles"), 0, false);
                // First pass: every node under every root is sized in clusters to give the
                // progress bar its total. For example, files of 1 and 5000 bytes count 1 + 2 = 3.
                totalClusters = rootNodes.Sum(rootNode => rootNode.GetAllNodes().Sum(x => SizeInClusters(x.Size)));
                progress.Done();
            }
            finally
            {
                progress.Done();
                WorkspaceManager.Working = false;
            }


            try
            {
                WorkspaceManager.Working = true;
                progress.BeginTask(ResourceService.GetString("ClientServicesFileSystemDumpFileSystemDumpServiceDumpingFileSystem"), totalClusters, false);

                // The section is read again here, so each dump uses the current settings for
                // saving, marking and renaming.
                var configuration = ConfigurationService.GetSection<FileSystemDumpConfiguration>();

                foreach (var rootNode in rootNodes)
                {
                    // Cancellation throws OperationCanceledException out of the task instead of
                    // returning, so the caller never reaches its result message.
                    token.ThrowIfCancellationRequested();

                    var currentFileSystemPath = path;

                    // A directory root gets its own subfolder, named from its safe name. Any other
                    // root writes straight into the target path.
                    if (rootNode.Type.HasFlag(NodeType.Directory)) // Dump File Systems
                    {
                        var existingDirOperation = EnsureDirectory(currentFileSystemPath, NodeUtils.GetSafeName(rootNode, currentFileSystemPath, configuration.MarkDeletedFiles, configuration.RenageDuplicateFiles, false), out currentFileSystemPath);
                        // An overlong root folder is skipped together with all of its contents,
                        // which are added to the skipped counters. Skip moves on to the next root,
                        // and Cancel ends the loop.
                        if (existingDirOperation == ExistingDirectoryOperation.TooLong)
                        {
                            ServiceLog.Warning(String.Format("Skipping directory '{0}', path too long.", currentFileSystemPath));
                            AddInternalSkipped(rootNode);
                            continue;
                        }
                        if (existingDirOperation == ExistingDirectoryOperation.Skip)
                            continue;
                        if (existingDirOperation == ExistingDirectoryOperation.Cancel)
                            break;
                    }

                	bool completed;
                	// A file root that has children is passed as a whole, so DumpNodes creates its
                	// ".EMBEDDED" folder and also writes the file itself. Any other root has only
                	// its children dumped into the current folder.
                	if (rootNode.Type.HasFlag(NodeType.File) && rootNode.Children.Count != 0)
                        completed = DumpNodes(new[] {rootNode}, currentFileSystemPath, configuration.SaveDeletedFiles, configuration.MarkDeletedFiles, configuration.RenageDuplicateFiles, progress, token, false);
                    else
						completed = DumpNodes(rootNode.Children, currentFileSystemPath, configuration.SaveDeletedFiles, configuration.MarkDeletedFiles, configuration.RenageDuplicateFiles, progress, token, false);
                    // False means the user chose Cancel for an existing folder somewhere below,
                    // and that ends the whole dump.
                    if (!completed)
                        break;

                    // Folder times are set after the folder's contents are written, because
                    // writing files into it changes its times again.
                    SetDirectoryTimes(currentFileSystemPath, rootNode);
                }
                TraceService.Trace(TraceLevel.Verbose, "Done dumping");
            }
            finally
            {
                progress.Done();
                WorkspaceManager.Working = false;
            }
        }

        /// <summary>
        /// Dump the file system nodes into a zip file.
        /// </summary>
        /// <param name="rootNodes">The root nodes to dump with all their children.</param>
        /// <param name="path">The zip saving path.</param>
        private static void DumpFileSystemInternalAndZip(IEnumerable<Node> rootNodes, string path, CancellationToken token)
        {
            // Each root is first dumped as plain files into a temporary isolated-storage folder.
            // That folder is then zipped to path and deleted.
            foreach (var rootNode in rootNodes)
            {
                token.ThrowIfCancellationRequested();

                var isolatedPath = IsolatedStorageService.CreateIsolatedPath(TEMP_DUMP_ZIP_DIR_NAME);
                // If the temporary folder path alone is over the limit, the whole zip dump stops
                // with a message. Deeper overlong paths only bring up a yes/no warning.
                if (isolatedPath.Path.Length > MAX_FILEPATH)
                {
                    MessageBox.Show(ResourceService.GetString("DumpFileSystemInternalAndZipPathTooLong"));
                    return;
                }
                var longPath = MaxFilePath(rootNode, isolatedPath.Path);
                if (longPath.Length > MAX_FILEPATH && MessageBox.Show(ResourceService.GetString("FileSystemDumpServiceWarningLongPath"), "", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {                    
                    return;
                }

                // Reuses the folder dump, which also resets the skipped counters for this root.
                DumpFileSystemInternal(new [] { rootNode }, isolatedPath.Path, token, false);

                IZipService zipUtils = ServiceManager.Get<IZipService>();
                zipUtils.Zip(isolatedPath.Path, path, 9);

                // The folder is deleted recursively after zipping. If the dump or the zip throws,
                // this line is not reached and the temporary folder stays on disk.
                Directory.Delete(isolatedPath.Path, true);
            }
        }

        /// <summary>
        /// Dump a collection of nodes.
        /// </summary>
        /// <param name="nodes">The nodes to dump.</param>
        /// <param name="path">The target path.</param>
        /// <param name="progress">The status bar progress monitor.</param>
        private static bool DumpNodes(IEnumerable<Node> nodes, string path, bool saveDeleted, bool markDeleted, bool renameDuplicate, IProgressMonitor progressMonitor, CancellationToken token, bool showError = true, bool shortName=false)
        {
            // Recursive walk. Directories, and files that have children, become folders with their
            // children dumped inside. Any file node is also written as a file. Returns false only
            // when the user picks Cancel for an existing folder, and that false unwinds every
            // level; token cancellation throws instead.
            foreach (var node in nodes)
            {
                token.ThrowIfCancellationRequested();

                // A file with children goes through both branches. Its children go into
                // "<name>.EMBEDDED" and its own data into a file beside that folder.
                if (node.Type.HasFlag(NodeType.Directory) || (node.Type.HasFlag(NodeType.File) && node.Children.Count != 0))
                {
                	ExistingDirectoryOperation existingDirOperation;
                	string fullPath;

					if (node.Type.HasFlag(NodeType.File) && node.Children.Count != 0)
						existingDirOperation =  EnsureDirectory(path, node.Name + ".EMBEDDED", out fullPath, shortName);
					else 
						existingDirOperation = EnsureDirectory(path, node.Name, out fullPath, shortName);

                    // While showError is set, only the first overlong path in this call shows a
                    // message. Nested calls are always passed false.
                    if (existingDirOperation == ExistingDirectoryOperation.TooLong)
                    {
                        ServiceLog.Warning(String.Format("Skipping directory '{0}', path too long.", fullPath));
                        AddInternalSkipped(node);
                        if (showError)
                        {
                            showError = false;
                            MessageBox.Show(ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPathTooLong"));
                        }
                        continue;
                    }                    
                    // Skip leaves the folder's children undumped and does not count them as
                    // skipped.
                    if (existingDirOperation == ExistingDirectoryOperation.Skip)
                    {
                        continue;
                    }
                    if (existingDirOperation == ExistingDirectoryOperation.Cancel)
                    {
                        return false;
                    }

                    // A Cancel deeper down is passed straight up without setting times on this
                    // folder.
                    if (!DumpNodes(node.Children, fullPath, saveDeleted, markDeleted, renameDuplicate, progressMonitor, token, false)) 
                        return false;

                    SetDirectoryTimes(fullPath, node);
                }
                if (node.Type.HasFlag(NodeType.File))
                {
                    try
                    {
                        // Progress advances before the deleted check, so skipped deleted files
                        // still count toward the cluster total.
                        progressMonitor.WorkDone += SizeInClusters(node.Size);
                        // With saveDeleted off, deleted files are left out silently and not
                        // counted as skipped.
                        if (!saveDeleted && node.Deleted == DeletedState.Deleted)
                        {
                            // skip deleted files. Note that !saveDeleted == skip
                            continue;
                        }

                        // The safe name from NodeUtils is combined with the folder path, and
                        // PathHelper shortens it when shortName is set. Paths of MAX_FILEPATH
                        // characters or more are skipped and counted.
                        var filePath = shortName ? PathHelper.CreateShortName(Path.Combine(path, NodeUtils.GetSafeName(node, path, markDeleted, renameDuplicate, false)), 0) : Path.Combine(path, NodeUtils.GetSafeName(node,path, markDeleted, renameDuplicate, false));
                        if (filePath.Length >= MAX_FILEPATH)
                        {
                            ServiceLog.Warning(String.Format("Skipping file '{0}', path too long.", filePath));
                            AddInternalSkipped(node);
                            if (showError)
                            {
                                showError = false;
                                MessageBox.Show(ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPathTooLong"));
                            }
                            continue;
                        }

                        if (Path.GetFileName(filePath) == null) continue;
                        // A node without data produces an empty file, and any existing file at
                        // that path is overwritten.
                        Stream readStream = (Stream)node.Data ?? new MemoryStream(new byte[0]);
                        using (var writeStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                            readStream.CopyToStream(writeStream);

                        SetFileTimes(filePath, node);
                    }
                    catch (Exception ex)
                    {
                        // Any failure while writing one file is traced and counted as a skipped
                        // file, and the walk continues with the next node.
                        TraceService.Trace(TraceLevel.Error, "Failed to write file {0}: {1}", node.Name, ex.Message);
                        _skippedFiles++;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Update the file in the local file system with the node's time stamps.
        /// </summary>
        /// <param name="localPath">The local file path.</param>
        /// <param name="originalNode">The original node.</param>
        private static void SetFileTimes(string localPath, Node originalNode)
        {
            // Each of the three timestamps is applied only when it is present and not the default
            // value, after GetDSTTime has adjusted it. A failure on one timestamp is ignored and
            // does not stop the others.
            if (originalNode.CreationTime != null)
            {
                if (originalNode.CreationTime.Value != default(DateTimeOffset))
                {
                    try
                    {
                        File.SetCreationTime(localPath, GetDSTTime(originalNode.CreationTime.Value.DateTime));
                    }
                    catch { }
                }
            }

            if (originalNode.ModifyTime != null)
            {
                if (originalNode.ModifyTime.Value != default(DateTimeOffset))
                {
                    try
                    {
                        File.SetLastWriteTime(localPath, GetDSTTime(originalNode.ModifyTime.Value.DateTime));
                    }
                    catch { }
                }
            }

            if (originalNode.AccessTime != null)
            {
                if (originalNode.AccessTime.Value != default(DateTimeOffset))
                {
                    try
                    {
                        File.SetLastAccessTime(localPath, GetDSTTime( originalNode.AccessTime.Value.DateTime));
                    }

                    catch { }
                }
            }

        }
        /// <summary>
        /// True when the OS major version is 5 and the minor version is above 0, for example 5.1 or
        /// 5.2. Version 5.0 and any major version other than 5 give false.
        /// </summary>
        public static bool IsXpPlatform
        {
            get
            {
                var osVersion = Environment.OSVersion;

                bool isXpPlatform = osVersion.Version.Major == 5 && osVersion.Version.Minor > 0;

                return isXpPlatform;
            }
        }

        /// <summary>
        /// Only when IsXpPlatform is true, shifts the time by one hour if its daylight-saving state
        /// differs from the current one. For example, if the clock is now on summer time, a winter
        /// time of 10:00 becomes 11:00; the reverse case subtracts an hour. On other platforms the
        /// time is returned unchanged.
        /// </summary>
        private static DateTime GetDSTTime(DateTime time)
        {
            if (IsXpPlatform)
            {
                DateTime redefinedTime = time;
                //Convert to daylightSavingTime                
                if (DateTime.Now.IsDaylightSavingTime() && !time.IsDaylightSavingTime())
                {
                    redefinedTime = time + new TimeSpan(1,0,0);
                }
                else if (!DateTime.Now.IsDaylightSavingTime() && time.IsDaylightSavingTime())
                {
                    redefinedTime = time - new TimeSpan(1,0,0);
                }
                return redefinedTime;
            }
            else
            {
                return time;
            }
        }
        /// <summary>
        /// Update the directory in the local file system with the node's time stamps.
        /// </summary>
        /// <param name="localPath">The local file path.</param>
        /// <param name="originalNode">The original node.</param>
        private static void SetDirectoryTimes(string localPath, Node originalNode)
        {
            // Applies the same three timestamps as SetFileTimes to a folder, but without the
            // GetDSTTime adjustment. It returns early when the folder does not exist or when the
            // existence check throws.
            try
            {
            if (!Directory.Exists(localPath))
                return;
            }
            catch (Exception)
            {
                return;
            }
            
            

            if (originalNode.CreationTime != null)
            {
                if (originalNode.CreationTime.Value != default(DateTimeOffset))
                {
                    try
                    {
                        Directory.SetCreationTime(localPath, originalNode.CreationTime.Value.DateTime);
                    }
                    catch { }
                }
            }

            if (originalNode.ModifyTime != null)
            {
                if (originalNode.ModifyTime.Value != default(DateTimeOffset))
                {
                    try
                    {
                        Directory.SetLastWriteTime(localPath, originalNode.ModifyTime.Value.DateTime);
                    }
                    catch { }
                }
            }

            if (originalNode.AccessTime != null)
            {
                if (originalNode.AccessTime.Value != default(DateTimeOffset))
                {
                    try
                    {
                        Directory.SetLastAccessTime(localPath, originalNode.AccessTime.Value.DateTime);
                    }

                    catch { }
                }
            }

        }

        /// <summary>
        /// Rounds a size up to whole 4096-byte units. For example, 10000 bytes is 2 full units plus
        /// a remainder, so 3; 4096 gives 1 and 0 gives 0.
        /// </summary>
        private static int SizeInClusters(long size)
        {
            var clusters = (int) (size / 4096);
            if (size % 4096 != 0)
                clusters++;

            return clusters;
        }


        private static ExistingDirectoryOperation EnsureDirectory(string path, string name, out string fullPath, bool shortPath = false)
        {
            // The name is sanitized by PathHelper before it is combined, and with shortPath the
            // whole path is shortened as well.
            fullPath = Path.Combine(path, PathHelper.GetSafeFileName(name));
            if (shortPath)
            {
                fullPath = PathHelper.CreateShortName(fullPath, 0);
            }
            try
            {
                // A folder that did not exist is created and reported as Override, so the caller
                // writes into it without asking the user.
                if (!Directory.Exists(fullPath))
                {
                    Directory.CreateDirectory(fullPath);
                }
                else
                {
                    var dirInfo = new DirectoryInfo(fullPath);
                    // The user is asked about an existing folder. Yes writes into it, No skips it,
                    // and Cancel or any other answer stops the dump.
                    var result = MessageBox.Show(ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowExistingFolder", dirInfo), ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowExistingFolderTitle"), MessageBoxButtons.YesNoCancel);
                    switch (result)
                    {
                        case DialogResult.Yes:
                            return ExistingDirectoryOperation.Override;
                        case DialogResult.No:
                            return ExistingDirectoryOperation.Skip;
                        default:
                            return ExistingDirectoryOperation.Cancel;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as one from an overlong or invalid path, is reported as
                // TooLong, and the caller then skips the folder and counts it.
                return ExistingDirectoryOperation.TooLong;
            }
            
            return ExistingDirectoryOperation.Override;
        }
        #endregion
    }
}
