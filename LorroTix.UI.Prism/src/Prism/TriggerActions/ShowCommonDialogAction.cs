/*
 * Turns an interaction request into a modal folder, open-file or save-file dialog, chosen by the
 * runtime type of the request's notification context. Settings are copied from the notification
 * into the dialog. On a confirmed result, the chosen path or paths are written back into that same
 * notification with Confirmed set to true, so the requester reads results from the object it
 * raised. The request's callback runs after a shown dialog closes, whether or not the user
 * confirmed. Parameters that are not InteractionRequestedEventArgs are ignored, and null or
 * unsupported contexts throw before the callback.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

using LorroTix.UI.Prism.Interaction;

namespace LorroTix.UI.Prism.TriggerActions
{
    /// <summary>
    /// A trigger action that shows the corret common dialog for a given notification type.
    /// </summary>
    public class ShowCommonDialogAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            Action callback;
            InteractionRequestedEventArgs args = parameter as InteractionRequestedEventArgs;

            if (args != null)
            {
                callback = args.Callback;
                // The owner window is passed only to the file dialogs; the folder picker below is
                // shown without it.
                Window region = Window.GetWindow(this.AssociatedObject);

                // Tested before FileDialogNotification, so a context matching this type never
                // reaches the file-dialog branch.
                if (args.Context is FolderDialogNotification)
                {
                    FolderDialogNotification notification = (FolderDialogNotification)args.Context;
                    CommonOpenFileDialog fileDialog = new CommonOpenFileDialog();
                    fileDialog.EnsureReadOnly = true;
                    fileDialog.IsFolderPicker = true;
                    // Non-file-system shell locations can be picked, which is why the result is
                    // read through the shell object's parsing name below rather than as a plain
                    // file name.
                    fileDialog.AllowNonFileSystemItems = true;
                    fileDialog.Title = notification.Title;
                    
                    fileDialog.InitialDirectory = notification.InitialDirectory;

                    // Only an Ok result writes back; on cancel the notification keeps its previous
                    // FileName and Confirmed values.
                    if (fileDialog.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        // we need to normalize the path
                        ShellContainer container = null;
                        try
                        {
                            // Any failure to wrap the selection is rethrown as a general Exception
                            // that carries only the fixed message.
                            container = fileDialog.FileAsShellObject as ShellContainer;
                        }
                        catch
                        {
                            throw new Exception("Could not create a ShellObject from the selected item");
                        }
                        // Storing the parsing name lets both file-system folders and virtual shell
                        // items produce a string.
                        notification.FileName = container.ParsingName;
                        notification.Confirmed = true;
                    }
                }
                else if (args.Context is FileDialogNotification)
                {
                    FileDialogNotification notification = (FileDialogNotification)args.Context;
                    // The base FileDialog type holds the settings both dialogs share, so the
                    // concrete type is chosen first and the common settings are applied once
                    // afterwards.
                    FileDialog fileDialog = null;

                    if (notification is OpenFileDialogNotification)
                    {
                        OpenFileDialogNotification notificationOpen = (OpenFileDialogNotification)notification;
                        OpenFileDialog fd = new OpenFileDialog();
                        fd.Multiselect = notificationOpen.Multiselect;
                        fd.ShowReadOnly = notificationOpen.ShowReadOnly;
                        fd.ReadOnlyChecked = notificationOpen.ReadOnlyChecked;
                        fileDialog = fd;
                    }
                    else if (notification is SaveFileDialogNotification)
                    {
                        SaveFileDialogNotification notificationSave = (SaveFileDialogNotification)notification;
                        SaveFileDialog fd = new SaveFileDialog();
                        fd.CreatePrompt = notificationSave.CreatePrompt;
                        fd.OverwritePrompt = notificationSave.OverwritePrompt;
                        fileDialog = fd;
                    }
                    else
                    {
                        // A FileDialogNotification that is neither open nor save throws here,
                        // before any dialog is shown or the callback runs.
                        throw new NotSupportedException(
                            String.Format("The notification type '{0}' is not supported.", args.Context.GetType().Name));
                    }

                    fileDialog.AddExtension = notification.AddExtension;
                    fileDialog.CheckFileExists = notification.CheckFileExists;
                    fileDialog.CheckPathExists = notification.CheckPathExists;
                    fileDialog.DefaultExt = notification.DefaultExt;
                    fileDialog.DereferenceLinks = notification.DereferenceLinks;
                    fileDialog.FileName = notification.FileName;
                    fileDialog.Filter = notification.Filter;
                    fileDialog.FilterIndex = notification.FilterIndex;
                    fileDialog.InitialDirectory = notification.InitialDirectory;
                    fileDialog.Title = notification.Title;
                    fileDialog.ValidateNames = notification.ValidateNames;

                    bool? dialogResult = fileDialog.ShowDialog(region);

                    // The condition is true only when ShowDialog returned true; both false and
                    // null count as not confirmed.
                    if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
                    {
                        notification.FileName = fileDialog.FileName;
                        notification.FileNames = fileDialog.FileNames;
                        notification.SafeFileName = fileDialog.SafeFileName;
                        notification.SafeFileNames = fileDialog.SafeFileNames;
                        // FilterIndex is written back, so a notification that is reused reopens
                        // with the filter the user last picked.
                        notification.FilterIndex = fileDialog.FilterIndex;
                        notification.Confirmed = true;
                    }

                }
                else
                {
                    // A missing context and an unknown context type are reported with different
                    // exception types.
                    if (args.Context == null)
                    {
                        throw new InvalidOperationException("There is no notification object.");
                    }
                    else
                    {
                        throw new NotSupportedException(
                            String.Format("The notification type '{0}' is not supported.", args.Context.GetType().Name));
                    }
                }

                // Reached after either dialog branch completes, including when the user cancelled.
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
