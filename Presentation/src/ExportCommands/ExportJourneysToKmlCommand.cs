/*
 * Exports the selected journeys to a KML file in a folder the user picks, and runs the write on a
 * background delegate while a progress dialog tracks waypoints. Execute filters the command
 * parameter and prompts for a folder until the path length fits. It then stores the folder, file
 * name and status flags in static fields. BeginExporting, OnJourneyProceeded, EndExporting and the
 * cancel handler all read and write those fields. The flags are reset in Execute before each
 * background run starts, because the cancel handler and the catch block only ever set them.
 */
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Models.LocationModels;
using Logic.Services.Project;
using Logic.Services.Reports;
using Presentation.Core;
using Presentation.Services.ProgressDialog;
using Presentation.Workspace;
using ReportBase.Utils.KML;
using Services.Crypto;
using Services.DialogSavePath;
using Services.Logger;
using Services.Messages;
using Services.ReportsFolder;
using Services.Trace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Common.Resources;
using WPFComponents.ModelPresenter;
using WPFComponents.ReportDialogBox;
using WPFComponents.Utils;
using TraceLevel = Services.Trace.TraceLevel;

namespace Presentation.ExportCommands
{
    public class ExportJourneysToKmlCommand : ICommand
    {
        /// <summary>
        /// Holds the chosen folder. It is cleared at the start of each Execute, then read by the
        /// background export and by EndExporting when it offers to open the result.
        /// </summary>
        private static string _filePath;
        private static string _fileName;
        /// <summary>
        /// Raised by ProgressMonitorCanceled on cancel and checked first in EndExporting, so a
        /// cancelled run is reported as cancelled even if it also failed.
        /// </summary>
        private static bool _canceled;

        /// <summary>
        /// Holds the number of non-excluded items in the selection. It is shown as the total in the
        /// progress text.
        /// </summary>
        private static int _journeysCount;
        private static bool _failed;

        public ProjectState Project { get; set; }

        /// <summary>
        /// A new monitor is created for each run in BeginExporting, and EndExporting detaches the
        /// cancel handler from it.
        /// </summary>
        private static IProgressMonitor _progressMonitor;

        public void Execute(object parameter)
        {
            try
            {
                if (parameter == null)
                {
                    return;
                }

                // Only an enumerable parameter goes on; anything else is ignored without a
                // message.
                if (!typeof(IEnumerable).IsAssignableFrom(parameter.GetType()))
                {
                    return;
                }

                var exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
                // The query is lazy and is re-evaluated by Count, by FirstOrDefault and again
                // during the export. Cast throws for any element that is not a ModelVM, and the
                // catch below logs that.
                var items = ((IEnumerable)parameter).Cast<ModelVM>().Where(i => !exclusionManager.IsExcluded(i));
                _journeysCount = items.Count();
                if (_journeysCount == 0) return;

                // Only the first item's type is tested; any later item that is not a Journey
                // becomes null through the as cast below.
                var firstIsJourney = items.FirstOrDefault().Data is Journey;
                if (!firstIsJourney)
                {
                    return;
                }

                var journeys = items.Select(v => v.Data as Journey);
                var firstJourney = journeys.FirstOrDefault();
                if (firstJourney == null)
                {
                    return;
                }

                _filePath = "";

                if (Project == null) Project = ProjectService.ActiveProject;
                
                // Replaces every invalid file-name character, plus the four extra characters, with
                // an underscore; for example "A/B?" becomes "A_B_".
                var safeProjectName = Path.GetInvalidFileNameChars().Concat(new[] { '?', '/', '*', '#' }).Aggregate(Project.Name, (current, c) => current.Replace(c, '_'));
                ReportsFolderConfiguration reportsFolderConfiguration = new ReportsFolderConfiguration();
                
                string path = DialogSavePathService.GetSavedPath(GetType(), typeof(ReportPathDialog));
                // When no path was saved before, the default folder is offered and this flag lets
                // the user's pick be saved after the dialog.
                bool reportsFolderPathIsDefault = string.IsNullOrEmpty(path);
                string defaultFolderPath = reportsFolderPathIsDefault ? reportsFolderConfiguration.DefaultReportFolder : path;

                
                _fileName = ResourceService.GetString("Model_Journey");

                bool pathTooLong;
                string result;
                ReportPathDialog view;
                //Get path
                do
                {
                    view = new ReportPathDialog(true, safeProjectName)
                    {
                        FilePath = defaultFolderPath
                    };

                    view.ShowDialog();
                    result = view.Result;

                    // The loop repeats only when a non-empty result is too long; for example, a
                    // 230-character folder with a 10-character file name gives 259, which is more
                    // than 256, so the user is asked again. Continue jumps to the while test,
                    // which reads the pathTooLong value assigned here.
                    if (!(pathTooLong = !string.IsNullOrEmpty(result) && (result.Length + _fileName.Length + 19) > 256)) continue;
                    if (MessageService.Show(ResourceService.GetString("PresentationCommandStripAttachersExportPathTooLongMessage"), ResourceService.GetString("PresentationCommandStripAttachersExportPathTooLongCaption"), MessageInput.OkCancel, MessageType.Error) 
                        == MessageResponse.Cancel)
                    {
                        return;
                    }
                    // Reopens the dialog at the folder the user last entered, so the user can
                    // shorten it.
                    defaultFolderPath = view.FilePath;
                    continue;
                } while (pathTooLong);

                // An empty result means the dialog closed without a choice.
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }

                //Create folder if not exist
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }

                _filePath = result;
                _canceled = false;
                _failed = false;

                Action<IEnumerable<Journey>> action = BeginExporting;
                // Execute returns at once while the export runs on the thread pool, and
                // EndExporting is called on that thread once BeginExporting finishes. Because of
                // this, the path-saving step below runs during the export.
                action.BeginInvoke(journeys, EndExporting, journeys);

                // Saves the folder only when none was saved before and the user picked something
                // other than the default.
                if (reportsFolderPathIsDefault && view.FilePath != reportsFolderConfiguration.DefaultReportFolder)
                {
                    DialogSavePathService.SavePath(view.FilePath, GetType(), typeof(ReportPathDialog));
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to export journeys");
                ServiceLog.Error("ExportJourneysToKmlCommand error: {0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        private static void BeginExporting(IEnumerable<Journey> journeys)
        {
            try
            {
                WorkspaceManager.Working = true;

                _progressMonitor = ProgressDialogService.CreateProgressMonitor(ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), 500);
                _progressMonitor.Canceled += ProgressMonitorCanceled;
                // The total work is the sum of the waypoint counts over all journeys, which is the
                // range that OnJourneyProceeded reports into.
                _progressMonitor.BeginTask(ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), journeys.Sum(j => j.WayPoints.Count), true);

                ExportLocationsUtils.CreateKmlFile(journeys, _filePath, _fileName, OnJourneyProceeded, false);

                _progressMonitor.Done();
            }
            catch (Exception ex)
            {
                // EndExporting reads this flag to pick the failure message.
                _failed = true;
                if (_progressMonitor != null)
                {
                    _progressMonitor.Done();
                }
                TraceService.Trace(TraceLevel.Error, "Failed to export journeys");
                ServiceLog.Error("ExportJourneysToKmlCommand.BeginExporting error: {0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        private static void OnJourneyProceeded(object sender, LocationProceededEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // Shows the index of the current file against the item count, and sets progress to the
            // index of the location just written.
            _progressMonitor.TaskName = ResourceService.GetString("ExportJourneyToKmlProgressDialogText", args.FileIndex, _journeysCount);
            _progressMonitor.WorkDone = args.ProceededLocationIndex;
        }

        private static void EndExporting(IAsyncResult asyncResult)
        {
            // Marshals the dialogs onto the UI thread; the three branches are checked in order:
            // cancelled, failed, then success.
            WorkspaceManager.SafeThreadCall(() =>
            {
                if (_canceled)
                {
                    MessageService.Show(ResourceService.GetString("ExportLocationToKmlExportCanceled"), ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), MessageInput.Ok, MessageType.Warning);
                }
                else if (_failed)
                {
                    GC.Collect();
                    WorkspaceManager.Working = false;
                    MessageService.Show(ResourceService.GetString("ExportEmailToFileExportFailed"), ResourceService.GetString("ExportEmailToFileExportFailed"), MessageInput.Ok, MessageType.Information);

                }
                else if (MessageService.Show(ResourceService.GetString("ExportLocationToKmlCommandDonePrompt"), "", MessageInput.YesNo | MessageInput.FocusSecond, MessageType.Information) == MessageResponse.Yes && !string.IsNullOrEmpty(_filePath))
                {
                    // Opens the output folder only when the user answers Yes and a folder was set.
                    Process.Start(_filePath);
                }
            });

            // Runs on the callback thread after the UI work is dispatched, and removes the handler
            // added in BeginExporting.
            _progressMonitor.Canceled -= ProgressMonitorCanceled;
            GC.Collect();
            WorkspaceManager.Working = false;
        }

        private static void ProgressMonitorCanceled(object sender, EventArgs e)
        {
            _canceled = true;
            // Also sets the static stop flag on ExportLocationsUtils for the writer in progress.
            ExportLocationsUtils.StopCurrentWriter = true;
        }
    }
}
