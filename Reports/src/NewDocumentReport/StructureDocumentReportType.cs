/*
 * Structure report outputs: HTML, PDF and Word, plus a Conversation variant of each.
 */
namespace Reports.NewDocumentReport
{
    public enum StructureDocumentReportType
    {
        Html,
        Pdf,
        Word,
        PdfConversation,
        HtmlConversation,
        WordConversation
    }
}
