/*
 * Exports the journeys selected in a view to KML in a folder the user picks. Execute filters the
 * passed view-model items through the report exclusion manager and shows the save dialog in a loop
 * until the folder path fits the length limit. It then starts BeginExporting on a thread pool
 * thread through the delegate's BeginInvoke and returns without waiting. The folder, journey
 * count, cancel and failure flags and the progress monitor are static fields: Execute sets them
 * first, and the progress callback, the cancel handler and EndExporting read them later.
 * EndExporting reports the outcome on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data;
using Data.Models.LocationModels;
using Logic.Services.Project;
using Logic.Services.Reports;
using ReportBase.Utils.KML;
using Services.DialogSavePath;
using Services.Logger;
using Services.Messages;
using Services.ReportsFolder;
using Services.Trace;
using Utils.Collections;
using ViewModels;
using WPFComponents.Core;
using WPFComponents.ModelPresenter;
using WPFComponents.ReportDialogBox;
using WPFComponents.Services.ProgressDialog;
using WPFComponents.Utils;
using WPFComponents.Workspace;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.ExportCommands
{
    public class ExportJourneysToKmlCommand : ICommand
    {
        /// <summary>
        /// Target folder from the dialog; emptied at the start of each Execute and read by
        /// BeginExporting and EndExporting.
        /// </summary>
        private static string _filePath;
        /// <summary>
        /// Base file name handed to ExportLocationsUtils.CreateKmlFile; it also counts toward the
        /// path length check in Execute.
        /// </summary>
        private static string _fileName;
        /// <summary>
        /// Set by ProgressMonitorCanceled; EndExporting checks it before _failed, so a cancel is
        /// reported even if the export also threw.
        /// </summary>
        private static bool _canceled;
        /// <summary>
        /// Count of non-excluded items, shown as the total in the progress text.
        /// </summary>
        private static int _journeysCount;
        private static bool _failed;
        private static IProgressMonitor _progressMonitor;

        /// <summary>
        /// Project whose name seeds the dialog; when null at Execute time it is filled with the
        /// active project and kept for later runs.
        /// </summary>
        public ProjectState Project { get; set; }

        /// <summary>
        /// Returns without a message on null, non-enumerable, empty or non-journey input, or when
        /// the user cancels. Any exception thrown here, such as an InvalidCastException from Cast
        /// when an item isn't a ModelVM, is logged and not rethrown.
        /// </summary>
        public void Execute(object parameter)
        {
            try
            {
                var success = false;

                // Make sure the passed parameter isn't null and can be cast to IEnumerable
                if (parameter == null) return;
                if (!typeof(IEnumerable).IsAssignableFrom(parameter.GetType())) return;

                // Create journey list from the input
                var exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
                // The query is deferred: Count, FirstOrDefault and the export each enumerate it
                // again and re-run IsExcluded.
                var journeys = ((IEnumerable) parameter).Cast<ModelVM>().Where(i => !exclusionManager.IsExcluded(i));
                _journeysCount = journeys.Count();

                // Verify that journeys is not null or empty and the objects are journeys
                if (_journeysCount == 0) return;
                // Only the first item's Data is type-checked; later non-journey items become null
                // through the as cast below.
                if (!(journeys.FirstOrDefault().Data is Journey)) return;
                var locations = journeys.Select(v => v.Data as Journey);
                if (locations.FirstOrDefault() == null) return;

                _filePath = "";
                if (Project == null) Project = ProjectService.ActiveProject;
                var fileNameValues = Path.GetInvalidFileNameChars().Concat(new[] { '?', '/', '*', '#' });
                // Every invalid file name character plus ?, /, * and # is replaced by an
                // underscore, one character at a time; a project named A/B?C becomes A_B_C.
                var projectName = fileNameValues.Aggregate(Project.Name, (current, c) => current.Replace(c, '_'));

                var reportFolderConfiguration = new ReportsFolderConfiguration();
                // The remembered folder is keyed by this command's type and the dialog type.
                var savedPath = DialogSavePathService.GetSavedPath(GetType(), typeof(ReportPathDialog));
                var noSavedPath = string.IsNullOrEmpty(savedPath);

                var path = noSavedPath
                    ? reportFolderConfiguration.DefaultReportFolder
                    : savedPath;

                _fileName = ResourceService.GetString("Model_Journey");

                string result;
                ReportPathDialog reportPathDialogWindow;

                // Each pass builds a new dialog that opens at the current path; the loop ends only
                // when the length check passes or the user backs out.
                do
                {
                    reportPathDialogWindow = new ReportPathDialog(true, projectName)
                                            {
                                                FilePath = path
                                            };
                    reportPathDialogWindow.ShowIncludeTranslations = false;
                    WorkspaceManager.SetMainFormAsOwner(reportPathDialogWindow);
                    reportPathDialogWindow.ShowDialog();
                    result = reportPathDialogWindow.Result;

                    if (string.IsNullOrEmpty(result))
                    {
                        // User has chosen not to export
                        return;
                    }

                    // For example a 240-character folder and a 10-character file name give 240 +
                    // 10 + 19 = 269, which is over 256 and shows the error prompt.
                    success = result.Length + _fileName.Length + 19 <= 256;

                    if (!success)
                    {
                        var response = MessageService.Show(ResourceService.GetString("PresentationCommandStripAttachersExportPathTooLongMessage"),
                                                     ResourceService.GetString("PresentationCommandStripAttachersExportPathTooLongCaption"),
                                                     MessageInput.OkCancel,
                                                     MessageType.Error);

                        if (response == MessageResponse.Cancel)
                        {
                            return;
                        }

                        // On OK the next dialog starts from this dialog's FilePath.
                        path = reportPathDialogWindow.FilePath;
                    }
                }
                while (!success);

                // Creates the folder when missing so the writer has a target.
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }

                // The flags are reset before the background work starts so a previous run's cancel
                // or failure doesn't carry over.
                _filePath = result;
                _canceled = false;
                _failed = false;

                Action<IEnumerable<Journey>> action = BeginExporting;
                // EndExporting is called when BeginExporting returns; the lines below run while
                // the export may still be going.
                action.BeginInvoke(locations, EndExporting, locations);

                // The folder is stored only when none was saved before and the user moved away
                // from the default report folder.
                if (noSavedPath && (reportPathDialogWindow.FilePath != reportFolderConfiguration.DefaultReportFolder))
                {
                    DialogSavePathService.SavePath(reportPathDialogWindow.FilePath, GetType(), typeof(ReportPathDialog));
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to export journeys");
                ServiceLog.Error("ExportJourneysToKmlCommand error: {0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Always true, so whether anything happens is decided only by the checks at the start of
        /// Execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        #region [  Private methods  ]

        /// <summary>
        /// Runs on the thread pool. The progress total is the sum of waypoint counts, so journeys
        /// with 120 and 80 waypoints give 200 units. Exceptions set _failed and close the monitor
        /// instead of escaping, so EndExporting can report the failure.
        /// </summary>
        private static void BeginExporting(IEnumerable<Journey> journeys)
        {
            try
            {
                WorkspaceManager.Working = true;
                _progressMonitor = ProgressDialogService.CreateProgressMonitor(ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), 500, false);
                _progressMonitor.Canceled += ProgressMonitorCanceled;
                _progressMonitor.BeginTask(ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), journeys.Sum(j => j.WayPoints.Count), true);

                // CreateKmlFile calls OnJourneyProceeded as it writes, which drives the progress
                // dialog.
                ExportLocationsUtils.CreateKmlFile(journeys, _filePath, _fileName, OnJourneyProceeded, false);
                _progressMonitor.Done();
            }
            catch (Exception ex)
            {
                _failed = true;
                // The monitor is null when the failure happened before it was created.
                if (_progressMonitor != null)
                {
                    _progressMonitor.Done();
                }
                TraceService.Trace(TraceLevel.Error, "Failed to export journeys");
                ServiceLog.Error("ExportJourneysToKmlCommand.BeginExporting error: {0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Called from CreateKmlFile on the export thread; the caption shows the file index out of
        /// _journeysCount and WorkDone takes the processed location index.
        /// </summary>
        private static void OnJourneyProceeded(object sender, LocationProceededEventArgs args)
        {
            if (args == null)
                return;

            _progressMonitor.TaskName = ResourceService.GetString("ExportJourneyToKmlProgressDialogText", args.FileIndex, _journeysCount);
            _progressMonitor.WorkDone = args.ProceededLocationIndex;
        }

        /// <summary>
        /// Runs on the thread pool after BeginExporting; the message boxes go through
        /// SafeThreadCall to reach the UI thread, and the outcome is chosen as cancel, then
        /// failure, then success.
        /// </summary>
        private static void EndExporting(IAsyncResult asyncResult)
        {
            WorkspaceManager.SafeThreadCall(() =>
            {
                if (_canceled)
                {
                    MessageService.Show(
                        ResourceService.GetString("ExportLocationToKmlExportCanceled"),
                        ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"),
                        MessageInput.Ok,
                        MessageType.Information);
                }
                else if (_failed)
                {
                    GC.Collect();
                    // Working is reset before the failure message, so the workspace is released
                    // while it is open.
                    WorkspaceManager.Working = false;
                    MessageService.Show(
                        ResourceService.GetString("ExportEmailToFileExportFailed"),
                        ResourceService.GetString("ExportEmailToFileExportFailed"),
                        MessageInput.Ok,
                        MessageType.Question);
                }
                else
                {
                    var result = MessageService.Show(
                        ResourceService.GetString("ExportLocationToKmlCommandDonePrompt"),
                        "",
                        MessageInput.YesNo,
                        MessageType.Question);

                    if (result == MessageResponse.Yes && !string.IsNullOrEmpty(_filePath))
                    {
                        // _filePath holds the export folder here, so Yes opens that folder.
                        Process.Start(_filePath);
                    }
                }
            });

            // Detaches this handler from the static monitor before a later export creates a new
            // one.
            _progressMonitor.Canceled -= ProgressMonitorCanceled;
            GC.Collect();
            WorkspaceManager.Working = false;
        }

        /// <summary>
        /// Raised from the progress dialog; _canceled makes EndExporting show the cancel message
        /// instead of the success prompt, and the shared StopCurrentWriter flag is set on
        /// ExportLocationsUtils.
        /// </summary>
        private static void ProgressMonitorCanceled(object sender, EventArgs e)
        {
            _canceled = true;
            ExportLocationsUtils.StopCurrentWriter = true;
        }

        #endregion [  Private methods  ]
    }
}
