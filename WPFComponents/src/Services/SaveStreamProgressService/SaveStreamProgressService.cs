/*
 * Copies a stream to a file in a background delegate call with a progress dialog, then reports the
 * result to the user. SaveStreamData stores the target path and starts SavingInternal through
 * BeginInvoke. SavingInternal opens a progress monitor, copies in chunks and records the outcome
 * in _finishStatus, which the monitor's Canceled event can switch to Cancelled mid-copy. When the
 * copy returns, OnFinish hands WorkspaceManager.SafeThreadCall an action that shows a message for
 * the status and deletes the partial file on cancel or failure. All state is held in static fields
 * shared between these steps and across calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Common.Resources;
using Services.Logger;
using Services.Trace;
using WPFComponents.Core;
using WPFComponents.Services.ProgressDialog;
using WPFComponents.Workspace;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.Services.SaveStreamProgressService
{
    public static class SaveStreamProgressService
    {
        public enum SavingFinishStatus
        {
            Successfull,
            Cancelled,
            Failed
        }

        /// <summary>
        /// Set to Successfull before copying, overwritten by CancelSaving or the catch block, and
        /// read by OnFinish.
        /// </summary>
        private static SavingFinishStatus _finishStatus;
        private static IProgressMonitor _progressMonitor;
        private static string _pathToSave;

        public static void SaveStreamData(Stream stream, string pathToSave)
        {
            ServiceLog.Info("***  Starting saving stream data to {0}", pathToSave);
            _pathToSave = pathToSave;
            Action<Stream> saveOperation = SavingInternal;
            // Returns at once, and OnFinish is the completion callback. This class never disposes
            // the stream, so the caller keeps ownership of it.
            saveOperation.BeginInvoke(stream, OnFinish, null);
        }

        static void OnFinish(IAsyncResult ar)
        {
            WorkspaceManager.SafeThreadCall(() =>
                {
                    switch (_finishStatus)
                    {
                        case SavingFinishStatus.Cancelled:
                            MessageBox.Show(WorkspaceManager.MainWindow, ResourceService.GetString("SaveStreamProgressSavingWasCancelled"), ResourceService.GetString("SaveStreamProgressSavingData"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            TraceService.Trace(TraceLevel.Warning, ResourceService.GetString("SaveStreamProgressSavingWasCancelled"));
                            ServiceLog.Info("***  Saving data was cancelled by user.");
                            // Cancel and failure both delete the target file through
                            // RollbackCanceled.
                            RollbackCanceled();
                            break;

                        case SavingFinishStatus.Failed:
                            MessageBox.Show(WorkspaceManager.MainWindow, ResourceService.GetString("SaveStreamProgressFailed"), ResourceService.GetString("SaveStreamProgressSavingData"), MessageBoxButton.OK, MessageBoxImage.Error);
                            TraceService.Trace(TraceLevel.Warning, ResourceService.GetString("SaveStreamProgressFailed"));
                            ServiceLog.Info("*** Saving data failed.");
                            RollbackCanceled();
                            break;

                        default:
                            ServiceLog.Info("***  Saving data was completed successfully.");
                            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("SaveStreamProgressSuccessTrace", _pathToSave));
                            var answer = MessageBox.Show(WorkspaceManager.MainWindow, ResourceService.GetString("SaveStreamProgressSuccess", _pathToSave),
                                                         ResourceService.GetString("SaveStreamProgressSavingData"), MessageBoxButton.YesNo, MessageBoxImage.Information);
                            // Answering Yes opens the folder that holds the saved file through
                            // Process.Start; any error there is only logged.
                            if (answer == MessageBoxResult.Yes)
                            {
                                try
                                {
                                    var dirName = Path.GetDirectoryName(_pathToSave);
                                    if (!string.IsNullOrEmpty(dirName) && Directory.Exists(dirName))
                                    {
                                        Process.Start(dirName);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ServiceLog.Error(ex);
                                }
                            }
                            break;
                    }
                });
        }

        private static void SavingInternal(Stream data)
        {
            try
            {
                // An empty path returns before the progress monitor is created or the Working flag
                // is set.
                if (string.IsNullOrEmpty(_pathToSave))
                {
                    return;
                }

                WorkspaceManager.Working = true;
                string title = ResourceService.GetString("SavingFileTitle_D");
                _progressMonitor = ProgressDialogService.CreateProgressMonitor(title, false);
                
                _progressMonitor.SubTaskName = string.Empty;
                _progressMonitor.ShowSubTask = false;

                // Unsubscribed again in finally, so repeated saves do not stack handlers.
                _progressMonitor.Canceled += CancelSaving;
                _finishStatus = SavingFinishStatus.Successfull;
                // The task size is 100 so that WorkDone can be given as a percentage.
                _progressMonitor.BeginTask(title, 100, true);

                // FileMode.Create overwrites an existing file, and FileShare.Read lets others read
                // it during the copy.
                using (var file = new FileStream(_pathToSave, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    // Copies in 8192-byte chunks.
                    var buffer = new byte[0x2000];
                    // The caller's position is put back after the copy, but only for seekable
                    // streams and only when the copy did not throw.
                    long originalPosition = data.CanSeek ? data.Position : 0L;

                    // The whole stream is saved from the start. A stream that cannot seek has
                    // no position to check, so it is read from where it stands.
                    if (data.CanSeek)
                    {
                        data.Seek(0L, SeekOrigin.Begin);
                    }

                    // Length is 0 for a non-seekable stream, so its progress always shows 100.
                    long length = data.CanSeek ? data.Length : 0L;
                    long left = length;
                    int n;
                    // The loop ends on a zero-byte read, or on the first check after CancelSaving
                    // has changed the status. The last pass writes zero bytes.
                    do
                    {
                        n = data.Read(buffer, 0, buffer.Length);
                        file.Write(buffer, 0, n);
                        left -= n;
                        // Percent done: 3000 of 12000 bytes gives 25. An empty or non-seekable
                        // stream, or reading past Length, reports 100.
                        _progressMonitor.WorkDone = length == 0 || (length - left) > length ? 100 : (int)((length - left) * 100 / length);
                        _progressMonitor.TaskName = ResourceService.GetString("SaveStreamProgressDone", _progressMonitor.WorkDone);
                    }
                    while (n != 0 && _finishStatus == SavingFinishStatus.Successfull);

                    file.Flush();

                    if (data.CanSeek)
                    {
                        data.Seek(originalPosition, SeekOrigin.Begin);
                    }
                }
            }

            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, ex.Message);
                ServiceLog.Error("***  Saving data was failed.\n{0}", ex.Message);

                // Any exception, including one from opening the file, marks the save as Failed so
                // that OnFinish deletes the file.
                _finishStatus = SavingFinishStatus.Failed;
            }

            finally
            {
                // Runs on every path: it closes the dialog, detaches the cancel handler and clears
                // Working.
                _progressMonitor.Done();
                _progressMonitor.Canceled -= CancelSaving;
                WorkspaceManager.Working = false;
            }
        }

        private static void CancelSaving(object sender, EventArgs e)
        {
            _finishStatus = SavingFinishStatus.Cancelled;
        }

        /// <summary>
        /// Deletes whatever was written so far; errors here are only logged.
        /// </summary>
        private static void RollbackCanceled()
        {
            try
            {
                if (File.Exists(_pathToSave))
                {
                    File.Delete(_pathToSave);
                }

                TraceService.Trace(TraceLevel.Warning, ResourceService.GetString("SaveStreamProgressRollback"));
                ServiceLog.Info("*** Rollback saving.");
            }

            catch (Exception ex)
            {
                ServiceLog.Error(ex.Message);
            }
        }
    }
}
