/*
 * Writes the report's built structure to a .docx file through DocWriter after applying the
 * Aspose.Words license, and returns the file path or an empty string. The structure must already
 * be filled when Generate runs, and Clear reaches the writer only after a Generate call has
 * created it.
 */
using System;
using System.IO;
using Aspose.Words.Tables;
using Reports.NewDocumentReport;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Structure;
using Reports.NewDocumentReport.Writers.DOC;
using ReportBase.ReportSet;
using Services.Logger;
using ReportBase;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Strings;

using Reports.NewDocumentReport.Writers.DOC;

namespace Reports.NewDocumentReport
{
    [ReportInfo("docx")]
    public class DOCReport : StructureDocumentReport
    {
        DocWriter _writer;
        public DOCReport()
        {
            ReportType = StructureDocumentReportType.Word;
        }

        /// <summary>
        /// The writer exists only after Generate, so Clear does nothing before the first save.
        /// </summary>
        public override void Clear()
        {
            if (_writer != null)
                _writer.Clear();
        }

        protected override string Generate(string path)
        {
            try
            {
                // A license failure is logged and rethrown, so no file is written and the caller
                // sees the exception.
                Aspose.Words.License license = new Aspose.Words.License();
                license.SetLicense("Aspose.Words.lic");
            }
            catch (Exception ex)
            {
                ServiceLog.Error(string.Format("Aspose.Words license applying: {0}", ex.Message));
                throw;
            }
            // For example, a path of out and a FileName of Report give the file Report.docx inside
            // out, joined by Path.Combine.
            string full_path = Path.Combine(path, string.Format("{0}.docx", FileName));
            ServiceLog.Info("Saving file as {0}", full_path);

            _writer = new DocWriter(Structure, this);

            ServiceLog.Info("Saving file as {0}", full_path);
            // A cancelled or failed write gives no file; a write that fails here (the writer logs
            // why) leaves the report failed.
            var success = _writer.WriteToFile(full_path, Password);
            if (!success)
            {
                // An earlier failure or a cancellation keeps its own state and message; only a
                // failure with no other explanation gets the generic message.
                if (!Canceled && !IsFailed)
                {
                    IsFailed = true;
                    ErrorMessage = Common.Resources.ResourceService.GetString("ReportErrorUnknown");
                }
                return "";
            }

            return full_path;
        }
    }
}
