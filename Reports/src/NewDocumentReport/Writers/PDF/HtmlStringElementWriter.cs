/*
 * Writes HTML string elements through the writer the repository holds for StringElement, passing
 * the same element, repository and width on. A failure is logged and returns null rather than a
 * null table.
 */
using System;
using Reports.NewDocumentReport.Elements.Strings;
using Services.Logger;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class HtmlStringElementWriter : ElementWriter<HtmlStringElement>
    {
        #region Overrides of ElementWriter<HtmlStringElement>

        public override ReportPdfElement Get(HtmlStringElement element, Repo repo, float parentWidth)
        {
            try
            {
                return repo.Get(typeof(StringElement)).Get(element, repo, parentWidth);
            }
            catch (Exception ex)
            {
                if (element != null) ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return null;
            }
        }

        #endregion
    }
}
