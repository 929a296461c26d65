using Reports.NewDocumentReport.Elements;
using Utils;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    /// <summary>
    /// Has no overrides of its own.
    /// </summary>
    public class ExternalReferenceWriter : ElementWriter<ExternalReference>
    {
        #region Overrides of ElementWriter<ExternalReference>

        #endregion
    }
}
