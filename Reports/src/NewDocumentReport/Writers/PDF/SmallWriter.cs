/*
 * Writes Small text through the writer the repository holds for StringElement, unchanged. A
 * failure is logged and returns null, so the caller has to handle a missing result.
 */
using System;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Services.Logger;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class SmallWriter: ElementWriter<Small>
    {
        #region Overrides of ElementWriter<Small>

        public override ReportPdfElement Get(Small element, Repo repo, float parentWidth)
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
