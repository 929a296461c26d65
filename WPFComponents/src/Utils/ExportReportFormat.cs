/*
 * Report export formats: Excel, PDF, HTML or XML; Excel is zero.
 */
namespace WPFComponents.Utils
{
    public enum ExportReportFormat
    {
        Excel,
        Pdf,
        Html,
        Xml
    }
}
