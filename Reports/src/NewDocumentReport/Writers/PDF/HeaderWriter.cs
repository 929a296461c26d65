/*
 * Renders a table header by asking the repo for the PDF element of its content at a width two
 * units narrower, then wrapping that element in a Phrase with leading 6. Any exception is logged
 * and gives an empty Phrase with zero composite width.
 */
namespace Reports.NewDocumentReport.Writers.PDF
{
    using System;
    using iTextSharp.text;
    using Reports.NewDocumentReport.Elements.Tables;
    using Services.Logger;
    using Header = Reports.NewDocumentReport.Elements.Tables.Header;

    public class HeaderWriter : ElementWriter<Header>
    {
        public override ReportPdfElement Get(Header element, Repo repo, float parentWidth)
        {
            try
            {
                // A width of zero is passed on unchanged; any other width loses two units, e.g.
                // 100 becomes 98.
                if (parentWidth != 0f)
                    parentWidth -= 2;
                var builder = new Phrase(6);
                var inner = repo.Get(element.Content, parentWidth);
                builder.Add(inner.Element);
                return new ReportPdfElement(builder, "", parentWidth, inner.CompositeWidth);
            }
            catch (Exception ex)
            {
                if (element != null)
                    ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return new ReportPdfElement(new Phrase(""), "", parentWidth, 0f);
            }
        }
    }
}
