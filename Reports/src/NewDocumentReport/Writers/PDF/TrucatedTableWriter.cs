/*
 * Writes only the truncated table's Content, passing it to the writer the repository holds for
 * Stack at the full width. A failure is logged and returns null, not the null table.
 */
using System;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Services.Logger;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class TrucatedTableWriter : ElementWriter<TruncatedTable>
    {
        #region Overrides of ElementWriter<TruncatedTable>

        public override ReportPdfElement Get(TruncatedTable element, Repo repo, float parentWidth)
        {
            try
            {
                return repo.Get(typeof (Stack)).Get(element.Content, repo, parentWidth);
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
