/*
 * Opens files dropped onto the window. A warning cancels the whole drop if any path is a
 * directory, and paths that exist as files are kept. When more than three files remain, the user
 * is asked to confirm. Each file then opens with the loader the file load service picks, and files
 * that no loader accepts are reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Logic.Services.FileLoad;
using Presentation.Core;
using Services.Logger;
using Services.Messages;

namespace Presentation.Workspace.Command
{
  /// <summary>
  /// Open files that are dragged into the UFED Reader
  /// </summary>
  public class DragDropCommand : ICommand
  {
    /// <summary>
    /// Drops of up to this many files open without a prompt; for example, 3 files open directly and
    /// 4 trigger the yes/no question.
    /// </summary>
    private const int MIN_NUMBER_OF_FILES_TO_OPEN = 3;

    private readonly DragEventArgs _eventArgs;

    public DragDropCommand(DragEventArgs eventArgs)
    {
      _eventArgs = eventArgs;
    }

    public void Run()
    {
      if (!_eventArgs.Data.GetDataPresent(DataFormats.FileDrop))
        return;

      var paths = (string[])_eventArgs.Data.GetData(DataFormats.FileDrop);
      if (paths == null)
        return;

      var filesPath = new List<string>();
      foreach (var path in paths)
      {
        // A directory anywhere in the list cancels everything, including files listed before it.
        if (Directory.Exists(path))
        {
          MessageService.Show(
            ResourceService.GetString("PresentationWorkspaceCommandDragDropCommandDraggingFoldersIsNotSupported"),
            ResourceService.GetString("GlobalWarning"), MessageInput.Ok, MessageType.Warning);
          return;
        }

        if (File.Exists(path))
          filesPath.Add(path);
      }

      // The short-circuit keeps the question from showing for small drops.
      if (filesPath.Count <= MIN_NUMBER_OF_FILES_TO_OPEN ||
       MessageService.Show(ResourceService.GetString("PresentationWorkspaceCommandDragDropCommandOpenFiles", filesPath.Count),
        ResourceService.GetString("PresentationWorkspaceCommandDragDropCommandOpenMultipleFiles"), MessageInput.YesNo, MessageType.Question) == MessageResponse.Yes)
      {
        CheckAndLoadFiles(filesPath.ToArray());
      }
    }

    private static void CheckAndLoadFiles(IEnumerable<string> filesPath)
    {
      foreach (var filePath in filesPath)
      {
        var loader = FileLoadService.GetLoaderDescriptor(filePath);
        if (loader != null)
          new OpenFileCommand(filePath, loader.Guid).Run();
        else
          MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile", filePath), ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
      }
    }
  }
}
