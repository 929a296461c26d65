/*
 * Renders a Strong element by passing it to the writer the repo returns for StringElement. Its
 * output therefore matches a plain string with the same style values, and any failure is logged
 * and gives an empty Phrase.
 */
namespace Reports.NewDocumentReport.Writers.PDF
{
    using System;
    using iTextSharp.text;
    using Reports.NewDocumentReport.Elements.Strings;
    using Services.Logger;

    public class StrongWriter : ElementWriter<Strong>
    {
        public override ReportPdfElement Get(Strong element, Repo repo, float parentWidth)
        {
            try
            {
                return repo.Get(typeof (StringElement)).Get(element, repo, parentWidth);
            }
            catch (Exception ex)
            {
                if(element!=null)
                    ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return new ReportPdfElement(new Phrase(""), "", parentWidth, 0f);
            }
        }
    }
}
