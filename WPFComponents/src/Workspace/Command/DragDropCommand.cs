/*
 * Turns files dropped on the workspace into open-file requests. Run collects the dropped paths
 * that exist as files, rejects the whole drop if any path is a folder, logs paths that are
 * neither, and asks for confirmation when many files are dropped. CheckAndLoadFiles then finds a
 * loader for each path and runs an OpenFileCommand for it, or shows an unsupported-file message.
 */
namespace WPFComponents.Workspace.Command
{
    using System.Collections.Generic;
    using System.Windows;
    using Common.Resources;
    using Zalvetor.Logger;
    using Logic.Services.FileLoad;
    using global::Services.Messages;
    using global::Utils.LongPaths;

    /// <summary>
    /// A <see cref="Core.ICommand"/> related to drag and drop events.
    /// </summary>
    public class DragDropCommand : Core.ICommand
    {
        #region Consts

        /// <summary>
        /// Up to this many files open without a prompt; for example 3 files open directly, while 4
        /// files trigger the confirmation dialog.
        /// </summary>
        private const int MIN_NUMBER_OF_FILES_TO_OPEN = 3;
        #endregion

        #region Fields
        private readonly DragEventArgs _eventArgs;
        #endregion

        #region .Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropCommand"/> class.
        /// </summary>
        /// <param name="eventArgs">The dragEvent arguments.</param>
        public DragDropCommand(DragEventArgs eventArgs)
        {
            _eventArgs = eventArgs;
        }
        #endregion

        #region ICommand Members

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void Run()
        {
            if (_eventArgs.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] dragDropFiles = (string[])_eventArgs.Data.GetData(DataFormats.FileDrop);
                if (dragDropFiles == null)
                {
                    return;
                }

                var filesPath = new List<string>();
                foreach (string path in dragDropFiles)
                {

                    // One folder anywhere in the drop cancels everything, including files already
                    // collected from earlier paths.
                    if (LongDirectory.Exists(path))
                    {
                        MessageService.Show(ResourceService.GetString("PresentationWorkspaceCommandDragDropCommandDraggingFoldersIsNotSupported"), ResourceService.GetString("GlobalWarning"), MessageInput.OK, MessageType.Warning);
                        return;
                    }

                    if (LongFile.Exists(path))
                    {
                        filesPath.Add(path);
                        continue;
                    }

                    // A path that is neither a folder nor a file is only traced; the remaining
                    // paths are still processed.
                    global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, "Dragged file not found: " + path);

                }
                // Only Yes opens the files; No and Cancel both skip loading. An empty list (count
                // 0) passes the threshold and CheckAndLoadFiles simply has nothing to iterate.
                if (filesPath.Count <= MIN_NUMBER_OF_FILES_TO_OPEN || MessageService.Show(ResourceService.GetString("PresentationWorkspaceCommandDragDropCommandOpenFiles", filesPath.Count), ResourceService.GetString("PresentationWorkspaceCommandDragDropCommandOpenMultipleFiles"), MessageInput.YesNo | MessageInput.Cancel, MessageType.Question) == MessageResponse.Yes)
                {
                    CheckAndLoadFiles(filesPath.ToArray());
                }

            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Chekc all filesPath and open every file. 
        /// </summary>
        /// <param name="filesPath"></param>
        private static void CheckAndLoadFiles(IEnumerable<string> filesPath)
        {
            foreach (var file in filesPath)
            {
                // Despite the name this is a descriptor object whose Guid identifies the loader;
                // null means no registered loader accepts the file.
                var descriptorGuid = FileLoadService.GetLoaderDescriptor(file);

                if (descriptorGuid != null)
                {
                    new OpenFileCommand(file, descriptorGuid.Guid).Run();
                }
                else
                {
                    // Unsupported files are reported one by one, and the loop continues with the
                    // next file.
                    MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile", file), ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
                }
            }
        }
        #endregion
    }
}
