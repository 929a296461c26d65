/*
 * Produces one packed report file. A content report (an XmlReport, or what a subclass's
 * GetContentReport returns) is saved into the target folder. That folder is then stored into a zip
 * in the parent directory, and the unpacked files are removed. Finally the zip is moved into the
 * folder, gets metadata appended and is signed. Progress and sub-task events from the content
 * report are forwarded as this report's own, and setting Canceled reaches both the content report
 * and the zip through a shared token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Zalvetor.Common.Services.Common;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Common.Resources;
using Data;
using Data.Reporting;
using ReportBase;
using Services.Application;
using Services.Logger;
using Services.Trace;
using TraceLevel = Services.Trace.TraceLevel;

namespace Reports.XmlReport
{
    [ReportInfo("ufdr")]
    public class PackedXmlReport : Report
    {
        private const string _reportExtension = ".ufdr";
        private Report _report;
        private readonly string _overridePath;
        private readonly XmlReport.XmlReportMode _mode;
        private readonly bool _saveDataFiles;
        private readonly string _regressionFileName;
        /// <summary>
        /// Cancelled by the Canceled setter and passed to both Store calls, so a cancel can
        /// interrupt zipping that is under way.
        /// </summary>
        private readonly CancellationTokenSource _zipCancelToken = new CancellationTokenSource();
        /// <summary>
        /// this() runs first and sets _mode to Report, so the assignment at the end of this body is
        /// what leaves the mode as RegressionTest.
        /// </summary>
        public PackedXmlReport(string overridePath, string regressionFileName, string regressionTargetPath, bool saveDataFiles = false)
            : this()
        {
            _overridePath = overridePath;
            _regressionFileName = regressionFileName;
            _saveDataFiles = saveDataFiles;
            _mode = XmlReport.XmlReportMode.RegressionTest;
        }

        public PackedXmlReport()
        {
            // Registers the "VerifyOnLoading" option, off by default.
            ConfigurationOptions["VerifyOnLoading"] = new ConfigOption(
                ResourceService.GetString("PackedXmlReportNeedVerification"))
                {
                    DefaultValue = false
                };

            _mode = XmlReport.XmlReportMode.Report;
        }

        /// <summary>
        /// Both branches build an XmlReport with file name "report" that writes into path and
        /// shares this report's Set, AdditionalFields and IsSingleReport. The regression branch
        /// also passes the override path, the data-file flag and the regression file name.
        /// </summary>
        protected virtual Report GetContentReport(string path)
        {
            return _mode == XmlReport.XmlReportMode.Report
                ? new XmlReport
                    {
                        TargetPath = path,
                        Set = Set,
                        FileName = "report",
                        AdditionalFields = AdditionalFields,
                        IsSingleReport = IsSingleReport,
                        ReportInfo = new ReportInfoAttribute(
                            ResourceService.GetString("ReportsXmlReportPackedXmlReportName"), "xml"),
                    }
                : new XmlReport(XmlReport.XmlReportMode.RegressionTest, _overridePath, _saveDataFiles)
                    {
                        TargetPath = path,
                        RegressionFileName = _regressionFileName,
                        Set = Set,
                        FileName = "report",
                        AdditionalFields = AdditionalFields,
                        IsSingleReport = IsSingleReport,
                        ReportInfo = new ReportInfoAttribute(
                            ResourceService.GetString("ReportsXmlReportPackedXmlReportName"), "xml"),
                    };
        }

        protected virtual string ReportExtension
        {
            get { return _reportExtension; }
        }

        protected override IEnumerable<string> SaveInternal(string path)
        {
            // The final location of the finished archive, inside the report folder itself.
            string ufdrPath = Path.Combine(path, ReportFile);

            TargetPath = path;

            var directoryInfo = Directory.GetParent(path);
            // The zip is built in the parent of path, so the archive does not sit inside the
            // folder it stores. With no parent, Path.Combine returns ReportFile alone, which is a
            // path relative to the working directory.
            string tempPath = Path.Combine(directoryInfo != null ? directoryInfo.FullName : "", ReportFile);

            var zipService = ServiceManager.Get<IZipService>();
            IZipFile zip = null;
            // For a single report the zip is opened up front and handed to the content report
            // through ZipFile. Otherwise it stays null and Store creates the archive at tempPath
            // itself.
            if (IsSingleReport)
            {
                zip = zipService.CreateZipFile(tempPath);
            }

            try
            {
                OnSubTaskShowChanged(true);
                _report = GetContentReport(path);
                _report.ZipFile = zip;
                // These handlers are removed again in Clear.
                _report.ProgressChanged += OnChangeProgress;
                _report.SubTaskProgressChanged += OnChangeSubTaskProgress;
                _report.SubTaskShowChanged += OnChangeSubTaskShow;

                _report.Save();

                // Results are only yielded after all work is done, and none of this runs until the
                // caller enumerates. A cancelled or failed package takes back what its content wrote.
                if (Canceled)
                {
                    _report.RollbackReport();
                    yield break;
                }

                // On failure the content report's error message becomes this report's, and nothing
                // is yielded.
                if (_report.IsFailed)
                {
                    _report.RollbackReport();
                    IsFailed = true;
                    ErrorMessage = _report.ErrorMessage;
                    yield break;
                }
                OnProgressChanged(ResourceService.GetString("ReportsXmlReportPackedXmlReportCreatingSingleFileProgress"), 0);

                var sw = Stopwatch.StartNew();
                if (zip == null)
                    zipService.Store(path, _zipCancelToken.Token, tempPath);
                else
                {
                    zipService.Store(path, _zipCancelToken.Token, zip);
                    // Closed and set to null here so the finally block does not close it a second
                    // time.
                    zip.Close();
                    zip = null;
                }
                sw.Stop();
                TraceService.Trace(TraceLevel.Verbose, "UFDR zipped in {0} seconds.", sw.Elapsed.TotalSeconds);

                // Runs after Store, so the extracted folders and the content file are already in
                // the archive. The argument is always true here, so every subdirectory of
                // TargetPath is deleted.
                DeleteUnusedFiles(true);

                try
                {
                    // A cancel after zipping yields nothing. The finally block then deletes the
                    // archive at tempPath, and no rollback is called on this path.
                    if (Canceled)
                    {
                        yield break;
                    }
                    // Move fails if ufdrPath already exists. The catch then logs it and leaves the report
                    // failed.
                    File.Move(tempPath, ufdrPath);
                    
                    // Metadata is appended to the moved file, and signing runs after it as the
                    // last step.
                    AppendMetaData(ufdrPath);

                    OnProgressChanged(ResourceService.GetString("ReportsXmlReportPackedXmlReportSigning"), 0);
                    sw.Restart();
                    SigningService.SignFile(ufdrPath);
                    sw.Stop();
                    TraceService.Trace(TraceLevel.Verbose, "UFDR signed in {0} seconds.", sw.Elapsed.TotalSeconds);
                }
                catch (Exception ex)
                {
                    // Errors from the move, the metadata or the signing are logged and mark the
                    // report failed, and nothing is yielded.
                    ServiceLog.Error(ex);
                    IsFailed = true;
                    ErrorMessage = ex.Message;
                    yield break;
                }
            }
            finally
            {
                // Runs on every exit, including early yield breaks and exceptions from Save or
                // Store, which still propagate afterwards. It closes a zip left open and deletes a
                // leftover temp archive; after a successful move that file no longer exists.
                // Errors here are only logged.
                try
                {
                    if (zip != null)
                    {
                        zip.Close();
                        zip = null;
                    }
                    if (File.Exists(tempPath))
                    {
                        File.Delete(tempPath);
                    }
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                }
            }

            // Reached only when every step above finished without a cancel or a failure.
            yield return ufdrPath;
        }

        private void OnChangeSubTaskShow(object sender, SubTaskShowEventArgs e)
        {
            OnSubTaskShowChanged(e.ShowSubTask);
        }

        /// <summary>
        /// Prefixes the content report's message with this report's name: Name "N" and Message "M"
        /// give "N\nM", and with no message the text is just "N". The delta passes through
        /// unchanged.
        /// </summary>
        private void OnChangeProgress(object sender, DeltaReportProgressEventArgs e)
        {
            string message = string.IsNullOrEmpty(e.Message)
                                 ? ReportInfo.Name
                                 : string.Format("{0}\n{1}", ReportInfo.Name, e.Message);

            OnProgressChanged(message, e.Delta);
        }

        private void OnChangeSubTaskProgress(object sender, ReportSubTaskProgressEventArgs e)
        {
            OnSubTaskProgressChanged(e.FileName, e.Percent);
        }

        /// <summary>
        /// The directory list is read in full before any deletion. A directory that fails to delete
        /// is logged and the rest are still tried. The report-file delete below sits outside any
        /// try and needs _report to be set, which SaveInternal ensures before calling this.
        /// </summary>
        private void DeleteUnusedFiles(bool isSingleReport)
        {
            if (isSingleReport)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(TargetPath);
                var dirPaths = new List<string>(dirInfo.GetDirectories().Select(dir => dir.FullName));
                foreach (var path in dirPaths)
                {
                    //remove all extracted files and directories 
                    try
                    {
                        Directory.Delete(path, true);
                    }
                    catch (Exception ex)
                    {
                        ServiceLog.Error(string.Format("udfr: deletion used files error - {0}", ex.Message));
                    }
                }
            }

            //remove report.xml file
            string reportFilename = Path.Combine(TargetPath, _report.ReportFile);
            if (File.Exists(reportFilename))
            {
                File.Delete(reportFilename);
            }
        }

        /// <summary>
        /// The product value depends on a flag of the application service. IsGeneratedFromReport is
        /// true only when the project's device string is exactly "REPORT".
        /// </summary>
        private void AppendMetaData(string ufdrPath)
        {
            var metadata = new ReportMetaData
                               {
                                   CreatedByProduct =
                                       ServiceManager.Get<global::Services.Application.ApplicationService>().IsUFEDReader
                                           ? ReportMetaData.Product.UFDRVerifier
                                           : ReportMetaData.Product.UFED,
                                   IsGeneratedFromReport = Set.Project.Device == "REPORT"
                               };

            metadata.AppendToFile(ufdrPath);
        }

        /// <summary>
        /// Any assignment, even false, sets the content report's Canceled to true and cancels the
        /// zip token. A CancellationTokenSource cannot be reset, so later Store calls by this
        /// instance see a cancelled token.
        /// </summary>
        public override bool Canceled
        {
            get { return base.Canceled; }
            set
            {
                base.Canceled = value;
                if (_report != null)
                {
                    _report.Canceled = true;
                }
                
                _zipCancelToken.Cancel();
            }
        }

        /// <summary>
        /// Detaching the handlers and dropping _report means later Canceled assignments no longer
        /// reach the old content report.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            if (_report != null)
            {
                _report.ProgressChanged -= OnChangeProgress;
                _report.SubTaskProgressChanged -= OnChangeSubTaskProgress;
                _report.SubTaskShowChanged -= OnChangeSubTaskShow;
                _report = null;
            }
        }

        public bool VerifyOnLoading { get; set; }
    }
}
