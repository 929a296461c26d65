using System.Linq;
using Reports.NewDocumentReport.Elements;
using Utils;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    /// <summary>
    /// Text that refers to a file or page outside the report becomes a link to it (relative to
    /// the report's file): the anchors of the string writer's phrase take the link, as other writers
    /// set it on an anchor over chunks. Other content is written as it is.
    /// </summary>
    public class ExternalReferenceWriter : ElementWriter<ExternalReference>
    {
        #region Overrides of ElementWriter<ExternalReference>

        public override ReportPdfElement Get(ExternalReference element, Repo repo, float parentWidth)
        {
            var rpe = repo.Get(element.Content, parentWidth);
            if (rpe == null || string.IsNullOrEmpty(element.Url) || rpe.Element.Type != Element.PHRASE)
            {
                return rpe;
            }
            var phrase = (Phrase)rpe.Element;
            foreach (var anchor in phrase.OfType<Anchor>())
                anchor.Reference = element.Url.Replace('\\', '/');
            var table = repo.CreatePdfTable(1);
            table.AddCell(new PdfPCell(phrase) { RunDirection = PdfWriter.RUN_DIRECTION_LTR });
            table.SetTotalWidth(new[] { parentWidth });
            return new ReportPdfElement(table, "", parentWidth, rpe.CompositeWidth);
        }

        #endregion
    }
}
