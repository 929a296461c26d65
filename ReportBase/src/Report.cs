using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ReportBase
{
    /// <summary>
    /// Base of the report writers; the report service creates them by their ReportInfoAttribute.
    /// Save writes the report (SaveInternal) under TargetPath and keeps the files written in
    /// ReportFilePaths; a failure is kept in IsFailed and ErrorMessage instead of thrown. Progress
    /// is told in steps out of Count. The report's options are its ConfigurationOptions, which it
    /// enumerates.
    /// </summary>
    public abstract partial class Report : IEnumerable<ConfigOption>, IDisposable
    {
        private ReportInfoAttribute _reportInfo;

        private ReportSet.Set _set;

        protected Report()
        {
            ConfigurationOptions = new ConfigOptionCollection();
            ReportFilePaths = new List<string>();
            OpenWhenDone = true;
        }

        public event EventHandler<DeltaReportProgressEventArgs> ProgressChanged;

        public event EventHandler<ReportSubTaskProgressEventArgs> SubTaskProgressChanged;

        public event EventHandler<SubTaskShowEventArgs> SubTaskShowChanged;

        /// <summary>
        /// Raised by RaiseDone, once whoever ran Save is done with the report.
        /// </summary>
        public event EventHandler Done;

        /// <summary>
        /// What the report holds: the project and its groups of items.
        /// </summary>
        public ReportSet.Set Set
        {
            get { return _set; }
            set
            {
                _set = value;
                SetChanged = true;
            }
        }

        /// <summary>
        /// The kind of report; by default the first ReportInfoAttribute of the report's class.
        /// </summary>
        public ReportInfoAttribute ReportInfo
        {
            get
            {
                return _reportInfo ?? (_reportInfo = (ReportInfoAttribute)Attribute.GetCustomAttributes(GetType(), typeof(ReportInfoAttribute), true).FirstOrDefault());
            }
            set { _reportInfo = value; }
        }

        public ConfigOptionCollection ConfigurationOptions { get; private set; }

        /// <summary>
        /// The folder the report is written to.
        /// </summary>
        public string TargetPath { get; set; }

        /// <summary>
        /// The report's file name, without extension.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Set to stop the report; the writer checks it as it goes.
        /// </summary>
        public virtual bool Canceled { get; set; }

        public bool IsFailed { get; protected set; }

        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Whether the report is of one table: the document writers then describe the first active
        /// group alone, with no summary sections, and keep the items in the order read.
        /// </summary>
        public bool IsSingleReport { get; set; }

        public bool IsAcademicVersion { get; set; }

        /// <summary>
        /// The password the written file is protected with, for the kinds that can be protected
        /// (Word, Excel, PDF); null or empty for none.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Whether the report is offered for opening once written.
        /// </summary>
        public bool OpenWhenDone { get; set; }

        /// <summary>
        /// The progress steps of the whole report: by default the items of the active groups.
        /// </summary>
        public virtual int Count
        {
            get { return Set == null ? 0 : Set.ActiveGroups.Sum(g => g.Count); }
        }

        /// <summary>
        /// The progress steps done, kept by whoever shows the progress.
        /// </summary>
        public int CurrentItem { get; set; }

        /// <summary>
        /// The files the last Save wrote, the main one first.
        /// </summary>
        public IList<string> ReportFilePaths { get; private set; }

        /// <summary>
        /// Writes the report. A failure leaves IsFailed and ErrorMessage set; a cancel leaves
        /// Canceled set. Either way ReportFilePaths holds what was written.
        /// </summary>
        public void Save()
        {
            IsFailed = false;
            ErrorMessage = null;
            ReportFilePaths.Clear();
            string[] folders = null;
            var targetCreated = !Directory.Exists(TargetPath);
            try
            {
                if (string.IsNullOrEmpty(TargetPath))
                {
                    throw new InvalidOperationException("The report has no target path.");
                }
                Directory.CreateDirectory(TargetPath);
                folders = Directory.GetDirectories(TargetPath);
                ApplyConfigurationOptions();
                var files = SaveInternal(TargetPath);
                if (files != null)
                {
                    foreach (var file in files)
                    {
                        ReportFilePaths.Add(file);
                    }
                }
            }
            catch (Exception ex)
            {
                IsFailed = true;
                ErrorMessage = ex.Message;
            }
            if (folders != null)
            {
                _createdFolders.AddRange(Directory.GetDirectories(TargetPath).Except(folders));
                if (targetCreated)
                    _createdFolders.Add(TargetPath);
            }
        }

        /// <summary>
        /// Writes the report under path and returns the files written, the main one first.
        /// </summary>
        protected abstract IEnumerable<string> SaveInternal(string path);

        /// <summary>
        /// Copies the files the report refers to, before Save; reports with no such files do
        /// nothing.
        /// </summary>
        public virtual void SaveModelFiles()
        {
        }

        /// <summary>
        /// Deletes what the last Save wrote, after a cancel or a failure: its files, the folders
        /// of the copies it made and the folders it created (e.g. its own, gps, resources).
        /// </summary>
        public void RollbackReport()
        {
            foreach (var path in ReportFilePaths.Concat(_createdFolders))
            {
                try
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    else if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            ReportFilePaths.Clear();
            _createdFolders.Clear();
        }

        public void RaiseDone()
        {
            var handler = Done;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Forgets the last run, so the report can be written again.
        /// </summary>
        public virtual void Clear()
        {
            ReportFilePaths.Clear();
            CurrentItem = 0;
            Canceled = false;
            IsFailed = false;
            ErrorMessage = null;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Tells that delta more steps were done, with what is being done.
        /// </summary>
        protected void OnProgressChanged(string message, int delta)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new DeltaReportProgressEventArgs(delta, message));
            }
        }

        /// <summary>
        /// Tells how far (in percent) the file being written got.
        /// </summary>
        protected void OnSubTaskProgressChanged(string fileName, int percent)
        {
            var handler = SubTaskProgressChanged;
            if (handler != null)
            {
                handler(this, new ReportSubTaskProgressEventArgs(fileName, percent));
            }
        }

        protected void OnSubTaskShowChanged(bool showSubTask)
        {
            var handler = SubTaskShowChanged;
            if (handler != null)
            {
                handler(this, new SubTaskShowEventArgs(showSubTask));
            }
        }

        public IEnumerator<ConfigOption> GetEnumerator()
        {
            return ConfigurationOptions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        /// <summary>
        /// Delta more progress steps were done; Message tells what is being done.
        /// </summary>
        public class DeltaReportProgressEventArgs : EventArgs
        {
            public DeltaReportProgressEventArgs(int delta, string message)
            {
                Delta = delta;
                Message = message;
            }

            public int Delta { get; private set; }

            public string Message { get; private set; }
        }

        /// <summary>
        /// The file being written got Percent percent done.
        /// </summary>
        public class ReportSubTaskProgressEventArgs : EventArgs
        {
            public ReportSubTaskProgressEventArgs(string fileName, int percent)
            {
                FileName = fileName;
                Percent = percent;
            }

            public string FileName { get; private set; }

            public int Percent { get; private set; }
        }

        /// <summary>
        /// Whether the progress of the file being written is to be shown.
        /// </summary>
        public class SubTaskShowEventArgs : EventArgs
        {
            public SubTaskShowEventArgs(bool showSubTask)
            {
                ShowSubTask = showSubTask;
            }

            public bool ShowSubTask { get; private set; }
        }
    }
}
