using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Logic.Services.FileSave;
using Logic.Services.Media;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using WPFComponents.Services.ProjectTree;
using WPFComponents.ViewModels;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.Utils
{
    /// <summary>
    /// The file actions the file grids offer on a row: select the file in the project tree, copy
    /// its path, and open it with the program Windows associates with it.
    /// </summary>
    internal static class DataFileItemsHelper
    {
        private static readonly string MENU_GOTO_FILE = ResourceService.GetString("ClientProjectTreeProjectDataFileGoToFile");
        private static readonly string COPY_PATH_MENU_OPTION = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath");
        private static readonly string OPEN_CONTEXT_MENU_OPTION = ResourceService.GetString("PresentationProjectTreeProjectDataFileOpen");

        /// <summary>
        /// Adds the file entries to a row's context menu; the go-to entry only for files that
        /// belong to a file system.
        /// </summary>
        public static void SetImageContextMenu(DataFileItem item, IList<ContextMenuItemVM> menuItems,
            ICommand goToFileCommand, ICommand copyFilePathCommand, ICommand openWithDefaultProgramCommand)
        {
            if (item.Node.FileSystem != null)
            {
                menuItems.Add(new ContextMenuItemVM(MENU_GOTO_FILE, goToFileCommand));
            }
            menuItems.Add(new ContextMenuItemVM(COPY_PATH_MENU_OPTION, copyFilePathCommand));
            menuItems.Add(new ContextMenuItemVM(OPEN_CONTEXT_MENU_OPTION, openWithDefaultProgramCommand));
        }

        /// <summary>
        /// Selects the file's node in the project tree; nothing happens when the tree does not
        /// show the file.
        /// </summary>
        public static void GoToFile(DataFileItem item)
        {
            var projectTreeService = ServiceManager.Get<ProjectTreeService>();
            var treeNode = projectTreeService.GetFileSystemNodeFromNode(item.Node);
            if (treeNode != null)
            {
                projectTreeService.SelectedNode = treeNode;
            }
        }

        public static void CopyFilePath(DataFileItem item)
        {
            try
            {
                Clipboard.SetText(item.Node.AbsolutePath ?? string.Empty);
            }
            catch (Exception ex)
            {
                // The clipboard can be held by another process; the copy is then lost.
                ServiceLog.Error(ex);
            }
        }

        /// <summary>
        /// Only files with data can be opened, and not while their data is still being saved.
        /// </summary>
        public static bool CanOpenWithDefaultProgram(DataFileItem item)
        {
            var data = item.Node.Data;
            return item.Node.Size > 0 && data != null && !FileSaveService.IsWorking(data.Unique);
        }

        /// <summary>
        /// Writes the file to a temporary folder and opens it there, on a background task; errors
        /// are shown to the user.
        /// </summary>
        public static void OpenWithDefaultProgram(DataFileItem item)
        {
            var node = item.Node;
            if (node.Size == 0)
            {
                MessageService.Show("The file which you request to run does not contain any data in it");
                return;
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    string tempFile = FileSaveService.EnsureDataInTempFile(node, "ExternalOpen");
                    Process.Start(new ProcessStartInfo(tempFile) { ErrorDialog = true, UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                    TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", ex.Message);
                    MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message),
                                        ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
                }
            });
        }
    }
}
