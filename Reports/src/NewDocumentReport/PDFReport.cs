/*
 * Writes the report structure to a PDF file and keeps the writer so Clear can dispose of it.
 */
using System.IO;
using Helpers.Types;
using ReportBase;
using ReportBase.Utils;
using Reports.NewDocumentReport.Structure.Models.Entities.Implementation;
using Reports.NewDocumentReport.Writers.PDF;
using Services.Logger;
using Common.Resources;

namespace Reports.NewDocumentReport
{
    [ReportInfo("pdf")]
    public class PDFReport : StructureDocumentReport
    {
        private PDFWriter _writer;

        /// <summary>
        /// Registers the FontFamilyData option, which defaults to the helper's default font.
        /// </summary>
        public PDFReport()
        {
            this.ReportType = StructureDocumentReportType.Pdf;
            var defaultFont = ReportFontHelper.DefaultFontData;
            this.ConfigurationOptions["FontFamilyData"] =
            new ConfigOption(ResourceService.GetString("StructureDocumentReportSelectDefaultFont"))
            {
                DefaultValue = defaultFont
            };
        }

        /// <summary>
        /// The writer first lays out the document with the optional password and trial mark, then
        /// SaveDocumentToFile writes it to disk. The path is returned, for example path/Report.pdf
        /// for FileName "Report".
        /// </summary>
        protected override string Generate(string path)
        {
            string filePath = Path.Combine(path, string.Format("{0}.pdf", FileName));
            ServiceLog.Info("Parsing report structure to PDF");
            this._writer = new PDFWriter(Structure, this);
            
            // The trial mark is added only when an academic version produces a single report.
            bool trialMark = IsAcademicVersion && IsSingleReport;
            
            _writer.WriteToFile(filePath, Password, trialMark);

            ServiceLog.Info("Saving file as {0}", filePath);
            this._writer.SaveDocumentToFile();

            return filePath;
        }

        /// <summary>
        /// If Generate never ran or Clear was already called, the null field skips disposal.
        /// Afterwards both the writer and the chosen font are reset to null.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            if (this._writer != null)
            {
                this._writer.Dispose();
            }

            this._writer = null;
            this.FontFamilyData = null;
        }

        public FontData FontFamilyData { get; set; }
    }
}
