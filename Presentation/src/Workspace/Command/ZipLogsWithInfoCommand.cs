/*
 * After the user confirms, zips the log files with system information on a background task while a
 * modal "saving logs" window stays open. The window is closed on the UI thread once saving ends,
 * and any failure is traced and logged instead of propagated.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Logic.Services.Compression;
using Presentation.Core;
using Services.Logger;
using Services.Trace;
using WPFComponents.Windows;
using Common.Resources;

namespace Presentation.Workspace.Command
{
    public class ZipLogsWithInfoCommand : ICommand
    {
        public void Run()
        {
            MessageBoxResult result = MessageBox.Show(ResourceService.GetString("ZipLogFilesWIthSystemInfoUserPrompt"),
                ResourceService.GetString("ClientWorkspaceCommandCloseProjectTitle"), MessageBoxButton.OKCancel,
                MessageBoxImage.Question);
            if (result.Equals(MessageBoxResult.OK))
            {
                var savingLogsWindow = new SavingLogsWindow { Owner = WorkspaceManager.MainWindow };
                // The continuation runs on the UI context captured here, so logging and closing
                // the window happen on the UI thread; the ShowDialog call below keeps pumping
                // messages, which lets the continuation run while the dialog is open.
                Task.Factory.StartNew(() => LogCompressManager.SaveLogFiles(true)).ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            TraceLevel level = TraceLevel.Error;
                            TraceService.Trace(level, "An error occured while saving log files.");

                            AggregateException aggException = t.Exception;
                            ServiceLog.Error(aggException);
                        }

                        savingLogsWindow.Close();
                    }, TaskScheduler.FromCurrentSynchronizationContext() );

                savingLogsWindow.ShowDialog();
            }
        }
    }
}
