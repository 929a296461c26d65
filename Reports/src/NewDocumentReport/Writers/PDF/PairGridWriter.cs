/*
 * Writes a pair grid by handing it unchanged to the writer the repository holds for Grid. A
 * failure is logged and returns null, not a null table.
 */
using System;
using Services.Logger;
using Reports.NewDocumentReport.Elements.Grids;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class PairGridWriter : ElementWriter<PairGrid>
    {
        #region Overrides of ElementWriter<PairGrid>

        public override ReportPdfElement Get(PairGrid element, Repo repo, float parentWidth)
        {
            try
            {
                return repo.Get(typeof(Grid)).Get(element, repo, parentWidth);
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
