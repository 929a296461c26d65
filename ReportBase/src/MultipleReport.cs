using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ReportBase
{
    /// <summary>
    /// Several reports of one run, written one after another, each into the folder of its kind
    /// under TargetPath. Results holds, per report, its main file (empty when it wrote none) and
    /// whether it succeeded; Errors the message of each failed one. Cancelling stops the run
    /// before the next report (set ExecutedReport.Canceled to stop the one running too).
    /// </summary>
    public class MultipleReport : IDisposable
    {
        public MultipleReport(IEnumerable<Report> reports, string targetPath)
        {
            Reports = reports.ToList();
            TargetPath = targetPath;
            Results = new List<KeyValuePair<string, bool>>();
            Errors = new List<KeyValuePair<string, string>>();
            ReportFilePaths = new List<string>();
        }

        /// <summary>
        /// Raised with the report that was just written successfully as sender.
        /// </summary>
        public event EventHandler CurrentReportCompleted;

        public event EventHandler<Report.DeltaReportProgressEventArgs> ProgressChanged;

        public event EventHandler<Report.ReportSubTaskProgressEventArgs> SubTaskProgressChanged;

        public event EventHandler<Report.SubTaskShowEventArgs> SubTaskShowChanged;

        public IList<Report> Reports { get; private set; }

        public string TargetPath { get; set; }

        public IList<KeyValuePair<string, bool>> Results { get; private set; }

        public IList<KeyValuePair<string, string>> Errors { get; private set; }

        /// <summary>
        /// The folder of the run when it has several reports, then the main file of every report
        /// that succeeded.
        /// </summary>
        public IList<string> ReportFilePaths { get; private set; }

        public bool Canceled { get; set; }

        /// <summary>
        /// True when no report succeeded.
        /// </summary>
        public bool IsFailed { get; private set; }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// The report being written; null before and after the run.
        /// </summary>
        public Report ExecutedReport { get; private set; }

        public string CurrentReportName { get; private set; }

        /// <summary>
        /// The progress steps of all the reports.
        /// </summary>
        public int Count
        {
            get { return Reports.Sum(r => r.Count); }
        }

        /// <summary>
        /// The progress steps done, kept by whoever shows the progress.
        /// </summary>
        public int CurrentItem { get; set; }

        public void Save()
        {
            Results.Clear();
            Errors.Clear();
            ReportFilePaths.Clear();
            IsFailed = false;
            ErrorMessage = null;
            if (Reports.Count > 1)
            {
                ReportFilePaths.Add(TargetPath);
            }

            foreach (var report in Reports)
            {
                if (Canceled)
                {
                    break;
                }

                ExecutedReport = report;
                CurrentReportName = report.ReportInfo != null ? report.ReportInfo.Name : report.GetType().Name;
                OnSubTaskShowChanged(false);
                OnProgressChanged(0, CurrentReportName);

                report.TargetPath = report.ReportInfo != null ? Path.Combine(TargetPath, report.ReportInfo.DirectoryName) : TargetPath;
                report.Save();

                var mainFile = report.ReportFilePaths.FirstOrDefault() ?? string.Empty;
                bool succeeded = !report.IsFailed && !report.Canceled && !Canceled;
                Results.Add(new KeyValuePair<string, bool>(mainFile, succeeded));
                if (report.IsFailed)
                {
                    Errors.Add(new KeyValuePair<string, string>(CurrentReportName, string.Format("{0}: {1}", CurrentReportName, report.ErrorMessage)));
                }
                if (report.Canceled)
                {
                    Canceled = true;
                }
                if (succeeded)
                {
                    if (!string.IsNullOrEmpty(mainFile))
                    {
                        ReportFilePaths.Add(mainFile);
                    }
                    var handler = CurrentReportCompleted;
                    if (handler != null)
                    {
                        handler(report, EventArgs.Empty);
                    }
                }
            }

            ExecutedReport = null;
            IsFailed = !Canceled && !Results.Any(r => r.Value);
            if (IsFailed)
            {
                ErrorMessage = string.Join(Environment.NewLine, Errors.Select(e => e.Value));
            }
        }

        /// <summary>
        /// Results run in the order of the reports: each report that did not succeed is rolled
        /// back with all it wrote.
        /// </summary>
        public void RollbackFailedReports()
        {
            for (int i = 0; i < Results.Count; i++)
            {
                if (!Results[i].Value)
                {
                    Reports[i].RollbackReport();
                }
            }
        }

        public void Dispose()
        {
            foreach (var report in Reports)
            {
                report.Dispose();
            }
        }

        private void OnProgressChanged(int delta, string message)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new Report.DeltaReportProgressEventArgs(delta, message));
            }
        }

        private void OnSubTaskShowChanged(bool show)
        {
            var handler = SubTaskShowChanged;
            if (handler != null)
            {
                handler(this, new Report.SubTaskShowEventArgs(show));
            }
        }
    }
}
