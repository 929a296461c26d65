/*
 * Writes the report structure as HTML, either to one file or to a set of split files.
 */
using ReportBase;
using Reports.NewDocumentReport.Structure;
using Reports.NewDocumentReport.Writers.HTML;
using Services.Logger;
using System.IO;
using ReportBase.Utils;
using Reports.NewDocumentReport.Structure.Models.Entities.Implementation;

namespace Reports.NewDocumentReport
{
    [ReportInfo("html")]
    public class HTMLReport : StructureDocumentReport
    {
        /// <summary>
        /// Registers the SplitHtml option, off by default, with a localized label.
        /// </summary>
        public HTMLReport()
        {
            this.ReportType = StructureDocumentReportType.Html;
            this.ConfigurationOptions["SplitHtml"] =
                new ConfigOption(Common.Resources.ResourceService.GetString("ReportsNewDocumentReportNewDocumentReportSplitHtml"))
                {
                    DefaultValue = false
                };
        }

        /// <summary>
        /// Writes into directory path and returns the main file's path. With FileName "Report" this
        /// is path/Report.html.
        /// </summary>
        protected override string Generate(string path)
        {
            var filePath = Path.Combine(path, string.Format("{0}.html", FileName));
            // PageRepo.Instance is a shared singleton, so each Generate call overwrites the split
            // flag, root link and mail-body flag left by any earlier report. The root link points
            // at the "contents" anchor, for example "Report.html#contents". When
            // NumberOfLinesPerMail is zero or negative, IsFullMailBody is set.
            PageRepo.Instance.IsSplitted = this.SplitHtml;
            PageRepo.Instance.RootFileName = string.Format("{0}.html#contents", FileName);
            PageRepo.Instance.IsFullMailBody = this.NumberOfLinesPerMail <= 0;
            // Splitting happens only when SplitHtml is on and this is not a single report;
            // otherwise one file is written.
            if (this.SplitHtml && !IsSingleReport)
            {
                ServiceLog.Info("Parsing report structure to HTML with splitting");
                new HtmlWriter(Structure, this).WriteToSplittedFiles(filePath);
            }
            else
            {
                ServiceLog.Info("Parsing report structure to HTML without splitting");
                new HtmlWriter(Structure, this).WriteToFile(filePath);
            }

            return filePath;
        }

        public bool SplitHtml { get; set; }
    }
}
