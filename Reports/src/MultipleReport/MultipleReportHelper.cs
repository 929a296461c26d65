/*
 * Registers each report output format with the shared ReportService so a format can be offered and
 * produced by key. RegisterReports fetches the service from ServiceManager and adds one entry per
 * format. Each entry pairs a report type with a ReportInfoAttribute that carries a display name, a
 * short key such as "pdf" or "xml", and a description, mostly taken from localized resources. Some
 * types are added more than once under different keys, and several entries are marked hidden.
 */
using ReportBase;
using Reports.NewDocumentReport;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewExcelReport;
using Reports.XmlReport;
using Logic.Services.Reports;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;

namespace Reports.MultipleReport
{
    public class MultipleReportHelper
    {
        public static void RegisterReports()
        {
            var reportService = ServiceManager.Get<ReportService>();
            reportService.Add(typeof(HTMLReport), new ReportInfoAttribute(ResourceService.GetString("ReportsHtmlReportName"), "html") { Description = ResourceService.GetString("ReportsHtmlReportDescription") });
            reportService.Add(typeof(PDFReport), new ReportInfoAttribute(ResourceService.GetString("ReportsPdfReportName"), "pdf") { Description = ResourceService.GetString("ReportsPdfReportDescription") });
            // NewExcelReport is added three times, under the keys "excel", "excelXls" and
            // "excelOds". The same type serves all three spreadsheet formats, told apart only by
            // key and resource strings. Here one resource string serves as both name and
            // description.
            reportService.Add(typeof(NewExcelReport.NewExcelReport), new ReportInfoAttribute(ResourceService.GetString("EnumDescriptionOutputFileFormatXlsx"), "excel") { Description = ResourceService.GetString("EnumDescriptionOutputFileFormatXlsx") });
            reportService.Add(typeof(NewExcelReport.NewExcelReport), new ReportInfoAttribute(ResourceService.GetString("EnumDescriptionOutputFileFormatXls"), "excelXls") { Description = ResourceService.GetString("EnumDescriptionOutputFileFormatXls") });
            reportService.Add(typeof(NewExcelReport.NewExcelReport), new ReportInfoAttribute(ResourceService.GetString("EnumDescriptionOutputFileFormatOds"), "excelOds") { Description = ResourceService.GetString("EnumDescriptionOutputFileFormatOds") });
            reportService.Add(typeof(XmlReport.XmlReport), new ReportInfoAttribute(ResourceService.GetString("ReportsXmlReportXmlReportName"), "xml") { Description = ResourceService.GetString("ReportsXmlReportXmlReportDescription") });
            reportService.Add(typeof(PackedXmlReport), new ReportInfoAttribute(ResourceService.GetString("ReportsXmlReportPackedXmlReportName"), "ufdr") { Description = ResourceService.GetString("ReportsXmlReportPackedXmlReportDescription") });
            reportService.Add(typeof(DOCReport), new ReportInfoAttribute(ResourceService.GetString("ReportsDocReportName"), "docx") { Description = ResourceService.GetString("ReportsDocReportDesciption") });
            // The last four entries set IsVisible to false and use fixed, non-localized strings
            // with "None" as description. The three conversation entries use the single-argument
            // attribute constructor, giving just one string.
            reportService.Add(typeof(UserPackedReport), new ReportInfoAttribute("UFED Package", "ufdp") { Description = "None", IsVisible = false});
            reportService.Add(typeof(ConversationPdfReport), new ReportInfoAttribute("pdf_conversation") { Description = "None", IsVisible = false });
            reportService.Add(typeof(ConversationHtmlReport), new ReportInfoAttribute("html_conversation") { Description = "None", IsVisible = false }); 
            reportService.Add(typeof(ConversationDocReport), new ReportInfoAttribute("doc_conversation") { Description = "None", IsVisible = false }); 
        }
    }
}
