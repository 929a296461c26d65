/*
 * Runs report generation off the UI thread behind a progress dialog, in three flows: a composite
 * MultipleReport, a batch of UFDR reports saved one after another, and a single Report. Each
 * public entry point sets IsRunningReport, logs the start and uses delegate BeginInvoke to run a
 * worker method. That method's completion callback shows result dialogs through
 * WorkspaceManager.SafeThreadCall, then unsubscribes handlers, disposes the reports and clears
 * IsRunningReport. The worker creates the progress monitor and builds handlers that forward report
 * progress events into it and turn a confirmed cancel into the report's Canceled flag. These
 * handlers and the monitor live in static fields shared by all three flows, so a callback has to
 * unsubscribe the same instances its worker stored before any field is reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Common.Resources;

using ReportBase;

using ReportBase.ReportSet;

using WPFComponents.Core;
using WPFComponents.Services.ProgressDialog;
using WPFComponents.Workspace;

using Data.Files;
using Data.Reporting;

using Services;
using Services.Trace;
using Services.Logger;
using Services.UILocalization;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.ProjectTree.Reports
{
    public static class ReportProgressService
    {
        /// <summary>
        /// Handler instances built by the worker that ran last; callbacks remove them by reference,
        /// so replacing one while a run is active would leave the earlier instance subscribed.
        /// </summary>
        private static EventHandler<Report.DeltaReportProgressEventArgs> _reportProgressDelegate;
        private static EventHandler<Report.ReportSubTaskProgressEventArgs> _reportSubTaskProgressDelegate;
        private static EventHandler<Report.SubTaskShowEventArgs> _subTaskShowDelegate;
        private static EventHandler _currentReportCompleted;
        private static EventHandler _cancelDelegate;

        /// <summary>
        /// Created anew by each worker; callbacks use it to detach the cancel handler.
        /// </summary>
        private static IProgressMonitor _progressMonitor;

        /// <summary>
        /// Replaced by a new empty list at each RunUfdrReports call and null before the first;
        /// FinishRunReports fills it only for a batch with no canceled or failed report.
        /// </summary>
        private static List<string> _successfullyCreatedReportPaths = null;
        /// <summary>
        /// Raised with a null sender at the end of FinishRunReports, after every report in the
        /// batch is disposed.
        /// </summary>
        public static EventHandler FinishUfdrs;
        /// <summary>
        /// One-based position of the UFDR report being saved, shown in the progress text; reset to
        /// zero at the start of each batch.
        /// </summary>
        private static int _currentReportIndex = 0;

        /// <summary>
        /// True from an entry point's call until its completion callback finishes; RunUfdrReports
        /// leaves it unchanged when given null.
        /// </summary>
        public static bool IsRunningReport { get; private set; }

        public static void RunReport(MultipleReport report)
        {
            IsRunningReport = true;
            ServiceLog.Info("****************************************************************************");
            ServiceLog.Info("*** Starting Multiple report creation, formats: {0}\n", string.Join("\n ", report.Reports.Select(r => r.ReportInfo.Name)));
            ServiceLog.Info("*** Target folder path: {0}", report.TargetPath);
            Action<MultipleReport> asyncLauncher = StartRunReport;
            // StartRunReport(MultipleReport) runs on a thread-pool thread, with FinishRunReport as
            // its callback and the report as async state.
            asyncLauncher.BeginInvoke(report, FinishRunReport, report);
        }

        private static void FinishRunReport(IAsyncResult asyncResult)
        {
            var rep = (MultipleReport)asyncResult.AsyncState;
            WorkspaceManager.SafeThreadCall(delegate
            {
                if (rep.Canceled)
                {
                    ShowCancelDialog();
                    ServiceLog.Info("***  Multiple report cancelled by user.");
                }
                else if (rep.IsFailed || !rep.Results.Any(p => p.Value))
                {
                    // When some result succeeded, the branch was reached through IsFailed and the
                    // composite's ErrorMessage is shown; when none did, the Errors values are
                    // joined one per line, falling back to ErrorMessage if there are none.
                    // Example: no success and errors "A", "B" give "A\nB".
                    var errorMessage = rep.Results.Any(p => p.Value) ? rep.ErrorMessage : rep.Errors.Count > 0 ?
                        rep.Errors.Select(p => p.Value).Aggregate((a, b) => a + "\n" + b) : rep.ErrorMessage;
                    MessageBox.Show(WorkspaceManager.MainWindow,
                                    errorMessage,
                                    ResourceService.GetString("PresentationReportsReportServiceReportGenerationFailed"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                    ServiceLog.Error("*** Multiple report failed, Error: {0}", errorMessage);
                }
                // Runs after the cancel, failure and success paths alike; exceptions from rollback
                // are swallowed so the success dialog and cleanup below still run.
                try
                {
                    rep.RollbackFailedReports();
                }
                catch { }
                // Checked apart from the branches above, so a canceled or partly failed run that
                // still produced reports also shows the success dialog.
                if (rep.Results.Any(r => r.Value))
                {
                    ShowSuccesDialogForMultipleReport(rep);
                }
            });

            // Removes the handler instances StartRunReport attached to the composite and each
            // inner report; this has to happen before the fields below are nulled.
            rep.CurrentReportCompleted -= _currentReportCompleted;
            rep.ProgressChanged -= _reportProgressDelegate;
            rep.SubTaskProgressChanged -= _reportSubTaskProgressDelegate;
            rep.SubTaskShowChanged -= _subTaskShowDelegate;
            _progressMonitor.Canceled -= _cancelDelegate;

            foreach (var r in rep.Reports)
            {
                r.ProgressChanged -= _reportProgressDelegate;
                r.SubTaskProgressChanged -= _reportSubTaskProgressDelegate;
                r.SubTaskShowChanged -= _subTaskShowDelegate;
            }

            rep.Dispose();
            _cancelDelegate = null;
            _reportProgressDelegate = null;
            _progressMonitor = null;
            NodeUtils.ClearCache();
            IsRunningReport = false;
        }

        private static void StartRunReport(MultipleReport report)
        {
            // A pool thread does not take the UI thread's culture, so it is copied here and
            // resource strings fetched during generation use the interface language.
            Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
            string reportTask = ResourceService.GetString("PresentationReportsReportServiceGeneratingReport");

            _progressMonitor = ProgressDialogService.CreateProgressMonitor(reportTask);
            _progressMonitor.SubTaskName = string.Empty;
            _progressMonitor.ShowSubTask = false;
            // The overall range is report.Count items, advanced by each progress event's Delta.
            _progressMonitor.BeginTask(reportTask, report.Count, true);

            // Subscribed to the composite and to every inner report, so deltas from either advance
            // the composite's CurrentItem. Example: Count 100 and deltas 30 then 20 give WorkDone
            // 50.
            _reportProgressDelegate = (sender, args) =>
            {
                report.CurrentItem += args.Delta;
                _progressMonitor.WorkDone = report.CurrentItem;
                _progressMonitor.TaskName = string.Format("{0}\n{1}", report.CurrentReportName, args.Message);
            };

            _reportSubTaskProgressDelegate = (sender, args) =>
            {
                _progressMonitor.SubTaskWorkDone = args.Percent;
                _progressMonitor.SubTaskName = args.FileName;
            };

            _subTaskShowDelegate = (sender, args) =>
            {
                _progressMonitor.ShowSubTask = args.ShowSubTask;
                // Hiding the sub-task also blanks its name so the old file name is not kept.
                if (args.ShowSubTask == false)
                {
                    _progressMonitor.SubTaskName = string.Empty;
                }
            };

            // Only a Yes in the confirmation marks the composite canceled, and also the report
            // currently executing when there is one.
            _cancelDelegate = (sender, args) =>
            {
                if (ShowCancelConfirmation())
                {
                    report.Canceled = true;
                    if (report.ExecutedReport != null)
                    {
                        report.ExecutedReport.Canceled = true;
                    }
                }
            };

            // Attached only to the composite. For a Report sender it adds the first output path,
            // when there is one, to the project's report list and logs the success.
            _currentReportCompleted = (sender, args) =>
            {
                var writer = sender as Report;
                if (writer != null)
                {
                    var reportPath = writer.ReportFilePaths.FirstOrDefault();
                    if (!string.IsNullOrEmpty(reportPath))
                    {
                        writer.Set.Project.Reports.Add(new ReportInfo(reportPath));
                    }
                    ServiceLog.Info("***  {0} was successfully created.", writer.ReportInfo.DirectoryName);
                }
            };

            report.CurrentReportCompleted += _currentReportCompleted;
            report.ProgressChanged += _reportProgressDelegate;
            report.SubTaskProgressChanged += _reportSubTaskProgressDelegate;
            report.SubTaskShowChanged += _subTaskShowDelegate;
            _progressMonitor.Canceled += _cancelDelegate;

            foreach (var r in report.Reports)
            {
                r.ProgressChanged += _reportProgressDelegate;
                r.SubTaskProgressChanged += _reportSubTaskProgressDelegate;
                r.SubTaskShowChanged += _subTaskShowDelegate;
            }
            // Blocks this worker until generation ends; FinishRunReport runs after this method
            // returns.
            report.Save();

            _progressMonitor.Done();
        }

        /// <summary>
        /// Deletes a leftover file when present; I/O errors are logged rather than thrown, so one
        /// report's rollback cannot stop the others.
        /// </summary>
        private static void RollbackCanceled(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex.Message);
            }
        }

        public static void RunUfdrReports(IEnumerable<Report> reports)
        {
            // A null sequence returns before IsRunningReport is set; an empty one skips the log
            // lines but still starts the worker and callback.
            if (reports == null)
            {
                return;
            }
            IsRunningReport = true;
            if (reports.Count() > 0)
            {
                ServiceLog.Info("****************************************************************************");
                ServiceLog.Info("*** Starting UFDR reports creation");
                ServiceLog.Info("*** Target folder path: {0}", reports.First().TargetPath);
            }
            // The delegate type selects the StartRunReport(IEnumerable<Report>) overload.
            Action<IEnumerable<Report>> asyncLauncher = StartRunReport;
            _successfullyCreatedReportPaths = new List<string>();
            // The worker and callback enumerate this sequence again and read back Canceled and
            // IsFailed set during the run, which needs it to yield the same Report objects each
            // time.
            asyncLauncher.BeginInvoke(reports, FinishRunReports, reports);
        }

        private static void OnFinishUfdrs()
        {
            if (FinishUfdrs != null)
            {
                FinishUfdrs(null, new EventArgs());
            }
        }

        /// <summary>
        /// Filled before FinishUfdrs is raised, so handlers of that event can read the batch's
        /// .ufdr paths here.
        /// </summary>
        public static IEnumerable<string> CreatedPaths
        {
            get { return _successfullyCreatedReportPaths; }
        }

        private static void FinishRunReports(IAsyncResult asyncResult)
        {
            var reports = (IEnumerable<Report>)asyncResult.AsyncState;
            WorkspaceManager.SafeThreadCall(delegate
            {
                // A cancel anywhere in the batch takes precedence over failures; only a batch with
                // neither reaches the branch that records paths.
                if (reports.Any(r => r.Canceled))
                {
                    ShowCancelDialog();
                    ServiceLog.Info("***  Creation Ufdrs cancelled by user.");
                }
                else if (reports.Any(r => r.IsFailed))
                {
                    // Only the first failed report's message is shown, or the generic failure text
                    // when that message is empty.
                    var errorMessge = reports.First(r => r.IsFailed).ErrorMessage;
                    MessageBox.Show(WorkspaceManager.MainWindow,
                            String.IsNullOrEmpty(errorMessge) ? ResourceService.GetString("PresentationReportsReportServiceReportGenerationFailed") : errorMessge,
                            ResourceService.GetString("PresentationReportsReportServicePresentationReportsReportServiceReportGenerationError"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                    ServiceLog.Info("*** Creation ufdrs failed.");
                }
                else
                {
                    foreach (Report rep in reports)
                    {
                        // The path is rebuilt from TargetPath and FileName rather than taken from
                        // ReportFilePaths. Example: TargetPath "out" and FileName "case1" give
                        // "out\case1.ufdr" on Windows.
                        var ufdrPath = Path.Combine(rep.TargetPath, string.Format("{0}.ufdr", rep.FileName));                        
                        _successfullyCreatedReportPaths.Add(ufdrPath);
                    }  
                }
                try
                {
                    // Only reports flagged Canceled lose their .ufdr file; reports saved before
                    // the cancel are kept.
                    foreach (Report rep in reports)
                    {
                        if (rep.Canceled)
                        {
                            var ufdrPath = Path.Combine(rep.TargetPath, string.Format("{0}.ufdr", rep.FileName));
                            RollbackCanceled(ufdrPath);
                        }
                    }
                }
                catch { }             
            });
            // The worker detaches the progress handlers after each saved report, so only the
            // cancel handler is removed here.
            _progressMonitor.Canceled -= _cancelDelegate;
            _cancelDelegate = null;
            foreach (var rep in reports)
            {
                rep.Dispose();
            }
            // Raised after disposal but before IsRunningReport is cleared, so listeners still see
            // a run in progress.
            OnFinishUfdrs();
            IsRunningReport = false;
        }

        private static void StartRunReport(IEnumerable<Report> reports)
        {
            var paths = new List<string>();
            var canceled = false;
            Report currentReport = null;
            Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
            // Working stays raised for the whole batch and is lowered after Done.
            WorkspaceManager.Working = true;
            string reportTask = ResourceService.GetString("PresentationReportsReportServiceGeneratingReport");

            _progressMonitor = ProgressDialogService.CreateProgressMonitor(reportTask);
            _progressMonitor.SubTaskName = string.Empty;
            _progressMonitor.ShowSubTask = false;

            // One range covers all reports. Example: counts 10, 20 and 30 give 60, and the second
            // report's progress continues from 10.
            var total = reports.Sum(r => r.Count);
            _currentReportIndex = 0;
            // Captured by the progress handler and summed across reports, unlike the per-report
            // CurrentItem used in the other flows.
            int currentItem = 0;
            _progressMonitor.BeginTask(reportTask, total, true);

            _reportProgressDelegate = (sender, args) =>
            {
                Report rep = sender as Report;
                if (rep == null)
                {
                    return;
                }
                currentItem += args.Delta;
                _progressMonitor.WorkDone = currentItem;
                _progressMonitor.TaskName = string.Format("{0} {1}\n{2}",
                    ResourceService.GetString("GlobalFile"), _currentReportIndex, args.Message);
            };

            _reportSubTaskProgressDelegate = (sender, args) =>
            {
                _progressMonitor.SubTaskWorkDone = args.Percent;
                _progressMonitor.SubTaskName = args.FileName;
            };

            _subTaskShowDelegate = (sender, args) =>
            {
                _progressMonitor.ShowSubTask = args.ShowSubTask;
                if (args.ShowSubTask == false)
                {
                    _progressMonitor.SubTaskName = string.Empty;
                }
            };

            // The confirmed cancel marks the report that is running and also stops the loop
            // before the next one.
            _cancelDelegate = (sender, args) =>
            {
                // Reads the captured currentReport, so a cancel before the first report is
                // assigned does nothing.
                Report rep = currentReport;
                if (rep == null)
                {
                    return;
                }
                if (ShowCancelConfirmation())
                {
                    rep.Canceled = true;
                    canceled = true;
                }
            };

            foreach (var rep in reports)
            {
                if (canceled)
                {
                    break;
                }
                // Incremented before the report starts, so the first report is shown as 1.
                _currentReportIndex++;
                currentReport = rep;
                rep.ProgressChanged += _reportProgressDelegate;
                rep.SubTaskProgressChanged += _reportSubTaskProgressDelegate;
                rep.SubTaskShowChanged += _subTaskShowDelegate;
                // The cancel handler is attached only while a report is running, so cancel clicks
                // between reports are not handled.
                _progressMonitor.Canceled += _cancelDelegate;
                // Model files are written first; a report failing here is traced and skipped
                // without Save.
                rep.SaveModelFiles();

                if (rep.IsFailed)
                {
                    TraceService.Trace(TraceLevel.Error, ResourceService.GetString("ReportErrorMessage", rep.ErrorMessage));
                    continue;
                }
                // Only the first output path of each saved report is collected.
                rep.Save();
                paths.Add(rep.ReportFilePaths.FirstOrDefault());

                rep.ProgressChanged -= _reportProgressDelegate;
                rep.SubTaskProgressChanged -= _reportSubTaskProgressDelegate;
                rep.SubTaskShowChanged -= _subTaskShowDelegate;
                _progressMonitor.Canceled -= _cancelDelegate;
                // The shared delegates stay set so every later report subscribes the same
                // handlers; FinishRunReports clears the cancel handler.
            }
            // The monitor is kept so FinishRunReports can detach the cancel handler from it.
            _reportProgressDelegate = null;
            _progressMonitor.Done();
            WorkspaceManager.Working = false;
        }

        private static void EndRunReport(IAsyncResult asyncResult)
        {
            var report = (Report)asyncResult.AsyncState;
            var reportFiles = report.ReportFilePaths;
            WorkspaceManager.SafeThreadCall(delegate
                {
                    // Cancel and failure both roll the report back and return early, so success
                    // logging and the dialog happen only for a completed report.
                    if (report.Canceled)
                    {
                        ShowCancelDialog();
                        report.RollbackReport();
                        ServiceLog.Info("***  {0} report cancelled by user.", report.ReportInfo.DirectoryName);
                        return;
                    }
                    if (report.IsFailed)
                    {
                        MessageBox.Show(WorkspaceManager.MainWindow,
                            String.IsNullOrEmpty(report.ErrorMessage) ? ResourceService.GetString("PresentationReportsReportServiceReportGenerationFailed") : report.ErrorMessage,
                            ResourceService.GetString("PresentationReportsReportServicePresentationReportsReportServiceReportGenerationError"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                        report.RollbackReport();
                        ServiceLog.Info("*** {0} report failed.", report.ReportInfo.DirectoryName);
                        return;
                    }
                    ServiceLog.Info("***  {0} was successfully created.", report.ReportInfo.DirectoryName);
                    // The success dialog, with its offer to open the result, appears only when
                    // OpenWhenDone is set, and it names the first output file.
                    if (report.OpenWhenDone)
                    {
                        ShowSuccessDialog(reportFiles.First());
                    }
                });
            report.ProgressChanged -= _reportProgressDelegate;
            report.SubTaskProgressChanged -= _reportSubTaskProgressDelegate;
            report.SubTaskShowChanged -= _subTaskShowDelegate;
            _progressMonitor.Canceled -= _cancelDelegate;
            _cancelDelegate = null;
            _reportProgressDelegate = null;
            // Listeners of RaiseDone run before the report is disposed.
            report.RaiseDone();
            report.Dispose();
            IsRunningReport = false;
        }

        private static void BeginRunReport(Report report)
        {
            Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
            string reportTask = ResourceService.GetString("PresentationReportsReportServiceGeneratingReport");

            // Unlike the other workers, it leaves the sub-task name and visibility at the
            // monitor's defaults.
            _progressMonitor = ProgressDialogService.CreateProgressMonitor(reportTask);

            _progressMonitor.BeginTask(reportTask, report.Count, true);

            _reportProgressDelegate = (sender, args) =>
            {
                report.CurrentItem += args.Delta;
                _progressMonitor.WorkDone = report.CurrentItem;
                // Shows only the event message, with no report name.
                _progressMonitor.TaskName = args.Message;
            };

            _reportSubTaskProgressDelegate = (sender, args) =>
            {
                _progressMonitor.SubTaskWorkDone = args.Percent;
                _progressMonitor.SubTaskName = args.FileName;
            };

            _subTaskShowDelegate = (sender, args) =>
            {
                _progressMonitor.ShowSubTask = args.ShowSubTask;
                if (args.ShowSubTask == false)
                {
                    _progressMonitor.SubTaskName = string.Empty;
                }
            };

            // A confirmed cancel only sets the flag; EndRunReport then rolls the report back.
            _cancelDelegate = (sender, args) =>
            {
                if (ShowCancelConfirmation())
                {
                    report.Canceled = true;
                }
            };

            report.ProgressChanged += _reportProgressDelegate;
            report.SubTaskProgressChanged += _reportSubTaskProgressDelegate;
            report.SubTaskShowChanged += _subTaskShowDelegate;
            _progressMonitor.Canceled += _cancelDelegate;
            report.Save();

            _progressMonitor.Done();
        }

        public static void RunReport(Report report)
        {
            // Names of active model groups and active tagged node groups, gathered only for the
            // start log line.
            List<string> data = report.Set.ModelGroups.Where(i => i.Active).Select(g => g.Type.Name).ToList();
            data.AddRange(report.Set.ActiveTaggedNodeGroups.Select(g => g.Name));

            IsRunningReport = true;
            ServiceLog.Info("****************************************************************************");
            ServiceLog.Info("*** Starting {0} report creation with data: {1}", report.ReportInfo.DirectoryName, string.Join(", ", data));
            ServiceLog.Info("*** Target folder path: {0}", report.TargetPath);
			Action<Report> asyncLauncher = BeginRunReport;
            // BeginRunReport runs on a thread-pool thread, with EndRunReport as its callback and
            // the report as async state.
            asyncLauncher.BeginInvoke(report, EndRunReport, report);
        }

        private static void ShowSuccessDialog(string path)
        {
            string message = ResourceService.GetString("PresentationReportsReportServiceSuccessfulReportPrompt");
            message = string.Format(message, Path.GetFileName(path));
            var result = MessageBox.Show(WorkspaceManager.MainWindow, message,
                                         ResourceService.GetString("PresentationReportsReportServiceSuccessfulReportTitle"),
                                         MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (result == MessageBoxResult.Yes)
            {
                // For a .ufdr file, matched regardless of case, the containing folder is opened
                // instead of the file.
                OpenReport(Path.GetExtension(path).ToLower() == ".ufdr" ? Path.GetDirectoryName(path) : path);
            }
        }

        private static void ShowSuccesDialogForMultipleReport(MultipleReport report)
        {
            // Results keys are used as output paths and values as success flags; validReports
            // counts successes, trialReports counts all entries.
            int validReports = report.Results.Count(r => r.Value);
            int trialReports = report.Results.Count();
            string message = "";
            string path = "";
            // True only for a single result whose first report's DirectoryName isn't "ufdr"; it
            // picks the prompt and whether the file itself is opened.
            bool isWmfFormat = (trialReports == 1 && report.Reports.First().ReportInfo.DirectoryName != "ufdr");
            if (trialReports == 1)
            {
                // This dialog is only reached when some result succeeded, so with one result that
                // entry is the successful one and its key is the path.
                path = report.Results.First().Key;
                if (!isWmfFormat)
                    message = ResourceService.GetString("PresentationReportsReportServiceSuccessfulUfdrReportPrompt", Path.GetFileName(path));
                else
                    message = string.Format(ResourceService.GetString("PresentationReportsReportServiceSuccessfulReportPrompt"), Path.GetFileName(path));
            }
            else
            {
                path = report.ReportFilePaths.FirstOrDefault();
                // Example: three results with two successes pass 2 and 3 to the prompt; because
                // they differ, the collected error texts are put above it, one per line.
                message = ResourceService.GetString("PresentationReportsReportServiceSuccessfulMultipleReportPrompt", validReports, trialReports);
                if (validReports != trialReports && report.Errors.Any())
                {
                    message = report.Errors.Select(p => p.Value).Aggregate((a, b) => a + "\n" + b) + "\n" + message;
                }
            }
            var result = MessageBox.Show(WorkspaceManager.MainWindow, message,
                                         ResourceService.GetString("PresentationReportsReportServiceSuccessfulReportTitle"),
                                         MessageBoxButton.YesNo, MessageBoxImage.Information);
            // Nothing is opened when the path is empty, as when ReportFilePaths has no entry.
            if (result == MessageBoxResult.Yes && !string.IsNullOrEmpty(path))
            {
                // Multiple results and a single ufdr result open the folder; a single other format
                // opens the file.
                OpenReport(path, !isWmfFormat);
            }
        }

        private static bool ShowCancelConfirmation()
        {
            var result = MessageBox.Show(WorkspaceManager.MainWindow, ResourceService.GetString("PresentationReportsReportServiceCancelConfirmation"),
                                         ResourceService.GetString("PresentationReportsReportServiceCancellation"), MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Only an explicit Yes confirms the cancel; any other answer lets the run continue.
            return result == MessageBoxResult.Yes;
        }

        private static void ShowCancelDialog()
        {
            MessageBox.Show(WorkspaceManager.MainWindow, ResourceService.GetString("PresentationReportsReportServiceCancelReportPrompt"),
                            ResourceService.GetString("PresentationReportsReportServiceCancellation"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public static void OpenReport(string path, bool openDirectory = false)
        {
            try
            {
                // A path that isn't an existing file, such as a folder, is handled as a directory
                // request.
                openDirectory = openDirectory || !File.Exists(path);
                if (openDirectory)
                {
                    // GetAttributes throws for a null or missing path; the catch below traces
                    // that.
                    bool isFolder = (File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory;
                    var dirPath = isFolder ? path : Path.GetDirectoryName(path);
                    // A file path opens its parent folder, and only when that folder exists.
                    if (!string.IsNullOrEmpty(dirPath) && Directory.Exists(dirPath))
                    {
                        Process.Start(dirPath);
                    }
                }
                else
                {
                    Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                // Failures to open are traced and never reach the dialog callers.
                TraceService.Trace(TraceLevel.Error, ex.Message);
            }
        }
    }
}
