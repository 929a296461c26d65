/*
 * Exports the selected locations, ordered by time stamp, to a KML file the user names in a folder
 * the user picks. Execute filters the passed view-model items through the report exclusion manager
 * and shows the save dialog in a loop until folder plus file name fit the length limit. It decides
 * whether the export is split into several files and starts BeginExporting on a thread pool thread
 * through BeginInvoke. The file path, counts, split flag, cancel and failure flags and the
 * progress monitor are static fields that Execute sets first and that the progress callback, the
 * cancel handler and EndExporting read afterwards.
 */
namespace WPFComponents.ExportCommands
{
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

    using global::Services.DialogSavePath;
    using global::Services.Logger;
    using global::Services.Messages;
    using global::Services.ReportsFolder;
    using global::Services.Trace;

    using global::Utils.Collections;

    using global::ViewModels;
    using WPFComponents.Core;
    using WPFComponents.ModelPresenter;
    using WPFComponents.ReportDialogBox;
    using WPFComponents.Services.ProgressDialog;
    using WPFComponents.Utils;
    using WPFComponents.Workspace;

    using TraceLevel = global::Services.Trace.TraceLevel;

    /// <summary>
    /// Exports locations to a KML file.
    /// </summary>
    public class ExportLocationsToKmlCommand : ICommand
    {
        #region [  Private Memebers  ]

        /// <summary>
        /// Full path of the .kml file, built from the chosen folder and file name; EndExporting
        /// opens its directory on success.
        /// </summary>
        private static string _filePath;

        /// <summary>
        /// Set from the progress dialog's Canceled event; EndExporting checks it before _failed.
        /// </summary>
        private static bool _canceled;

        /// <summary>
        /// Count of non-excluded items, used as the total in the progress text.
        /// </summary>
        private static int _locationsCount;

        private static bool _failed;

        /// <summary>
        /// True when the selection exceeds ExportLocationsUtils.GetLimitValue(); it goes to the
        /// writer and adds a file number to the progress text.
        /// </summary>
        private static bool _multipleFiles;

        private static IProgressMonitor _progressMonitor;

        #endregion

        #region [  Properties  ]

        /// <summary>
        /// Project whose name seeds the dialog; when null at Execute time it is filled with the
        /// active project and kept for later runs.
        /// </summary>
        public ProjectState Project { get; set; }

        #endregion

        #region [  ICommand Methods  ]

        /// <summary>
        /// Called when the command is executed.
        /// </summary>
        public void Execute(object parameter)
        {
            // Returns without a message on null, non-enumerable, empty or non-location input, or
            // when the user cancels; any exception, such as an InvalidCastException from Cast when
            // an item isn't a ModelVM, is logged and not rethrown.
            try
            {
                var success = false;

                if (parameter == null) return;

                if (!typeof(IEnumerable).IsAssignableFrom(parameter.GetType())) return;

                var exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
                // The query is deferred, so each Count, FirstOrDefault and the export re-run
                // IsExcluded over the parameter.
                var locations = ((IEnumerable)parameter).Cast<ModelVM>().Where(i => !exclusionManager.IsExcluded(i));
                _locationsCount = locations.Count();
                if (_locationsCount == 0) return;

                // Only the first item's Data is type-checked; later non-location items become null
                // through the as cast below.
                if (!(locations.FirstOrDefault().Data is Location)) return;

                var selectedLocations = locations.Select(v => v.Data as Location);
                if (selectedLocations.FirstOrDefault() == null) return;

                _filePath = "";
                // The comparison is strict: with a limit of 1000, 1500 locations set the flag and
                // exactly 1000 do not.
                _multipleFiles = selectedLocations.Count() > ExportLocationsUtils.GetLimitValue();

                if (Project == null) Project = ProjectService.ActiveProject;
                var fileNameValues = Path.GetInvalidFileNameChars().Concat(new[] { '?', '/', '*', '#' });
                // Every invalid file name character plus ?, /, * and # is replaced by an
                // underscore, so a project named A/B?C becomes A_B_C.
                var projectName = fileNameValues.Aggregate(Project.Name, (current, c) => current.Replace(c, '_'));

                var reportFolderConfiguration = new ReportsFolderConfiguration();
                // The remembered folder is keyed by this command's type and the dialog type.
                var savedPath = DialogSavePathService.GetSavedPath(GetType(), typeof(ReportPathDialog));
                var noSavedPath = string.IsNullOrEmpty(savedPath);

                var path = noSavedPath
                                    ? reportFolderConfiguration.DefaultReportFolder
                                    : savedPath;

                // The default file name is the plural display name of the Location view model; the
                // dialog can change it.
                var fileName = ViewModelService.GetPluralName(typeof(Location));

                string result;
                ReportPathDialog reportPathDialogWindow;

                // Each pass builds a new dialog from the current path and file name; the loop ends
                // only when the length check passes or the user backs out.
                do
                {
                    reportPathDialogWindow = new ReportPathDialog(false, projectName)
                                                {
                                                    FilePath = path, 
                                                    FileName = fileName
                                                };
                    reportPathDialogWindow.ShowIncludeTranslations = false;
                    WorkspaceManager.SetMainFormAsOwner(reportPathDialogWindow);
                    reportPathDialogWindow.ShowDialog();
                    result = reportPathDialogWindow.Result;

                    if (string.IsNullOrEmpty(result))
                    {
                        // user chose not to export
                        return;
                    }

                    // Re-reading the name each pass makes the length check, the next dialog and
                    // the final path all use what the user typed.
                    fileName = reportPathDialogWindow.FileName;
                    // For example a 245-character folder and an 8-character name give 245 + 8 + 5
                    // = 258, which is over 256 and shows the error prompt.
                    success = result.Length + fileName.Length + 5 <= 256; // +5 stands for .kml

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

                // Combines the folder and name, so a name of Locations becomes Locations.kml
                // inside the chosen folder.
                _filePath = Path.Combine(result, string.Format("{0}.kml", fileName));
                // The flags are reset before the background work starts so a previous run's cancel
                // or failure doesn't carry over.
                _canceled = false;
                _failed = false;

                Action<IEnumerable<Location>> action = BeginExporting;

                // The split warning is shown on the calling thread before the background export is
                // started.
                if (_multipleFiles)
                {
                    MessageService.Show(ResourceService.GetString("ExportLocationToKmlExportWarning"),
                                        ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"),
                                        MessageInput.Ok,
                                        MessageType.Information);
                }

                // EndExporting is called when BeginExporting returns; Execute continues while the
                // export may still be running.
                action.BeginInvoke(selectedLocations, EndExporting, selectedLocations);

                // The folder is stored only when none was saved before and the user moved away
                // from the default report folder.
                if (noSavedPath && (reportPathDialogWindow.FilePath != reportFolderConfiguration.DefaultReportFolder))
                {
                    DialogSavePathService.SavePath(reportPathDialogWindow.FilePath, GetType(), typeof(ReportPathDialog));
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to export locations");
                ServiceLog.Error("ExportLocationsToKmlCommand error: {0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Determines whether the command can execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // Always true, so whether anything happens is decided only by the checks at the start
            // of Execute.
            return true;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        #endregion

        #region Private methods

        /// <summary>
        /// Runs on the thread pool. The progress total is the number of locations, and they are
        /// written in TimeStamp order with the split flag passed on. Exceptions set _failed and
        /// close the monitor instead of escaping, so EndExporting can report the failure.
        /// </summary>
        private static void BeginExporting(IEnumerable<Location> locations)
        {
            try
            {
                WorkspaceManager.Working = true;
                _progressMonitor = ProgressDialogService.CreateProgressMonitor(ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), 500, false);
                _progressMonitor.Canceled += ProgressMonitorCanceled;
                _progressMonitor.BeginTask(ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), locations.Count(), true);
                ExportLocationsUtils.CreateKmlFile(locations.Cast<Location>().OrderBy(l => l.TimeStamp), _filePath, OnLocationProceeded, _multipleFiles);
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
                TraceService.Trace(TraceLevel.Error, "Failed to export locations");
                ServiceLog.Error("ExportLocationsToKmlCommand.BeginExporting error: {0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Called from CreateKmlFile on the export thread. When split, the caption is the
        /// file-number text, a space, then the location count text; otherwise only the count text.
        /// WorkDone follows the processed location index.
        /// </summary>
        private static void OnLocationProceeded(object sender, LocationProceededEventArgs args)
        {
            if (args == null)
                return;

            _progressMonitor.TaskName = _multipleFiles
                                                    ? string.Format("{0} {1}", ResourceService.GetString("ExportLocationToKmlProgressDialogTextFileNumber", args.FileIndex),
                                                         ResourceService.GetString("ExportLocationToKmlProgressDialogText", args.ProceededLocationIndex, _locationsCount))
                                                    : ResourceService.GetString("ExportLocationToKmlProgressDialogText", args.ProceededLocationIndex, _locationsCount);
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
                        ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"),
                        MessageInput.YesNo,
                        MessageType.Question);

                    if (result == MessageResponse.Yes)
                    {
                        // _filePath names the .kml file, so its directory is what gets opened;
                        // GetDirectoryName returns null for a root path and then nothing is
                        // opened.
                        var folderPath = Path.GetDirectoryName(_filePath);
                        if (folderPath != null)
                        {
                            Process.Start(folderPath);
                        }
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
        /// instead of the success prompt, and ExportLocationsUtils.StopWriter is called with false.
        /// </summary>
        private static void ProgressMonitorCanceled(object sender, EventArgs e)
        {
            _canceled = true;
            ExportLocationsUtils.StopWriter(false);
        }

        #endregion
    }
}
