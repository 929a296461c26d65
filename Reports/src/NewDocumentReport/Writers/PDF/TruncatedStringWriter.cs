/*
 * Writes a truncated string's Content through the writer the repository holds for Stack, after
 * taking 2 from a nonzero width. A failure is logged and returns null.
 */
using System;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Strings;
using Services.Logger;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class TruncatedStringWriter : ElementWriter<TruncatedStringElement>
    {
        #region Overrides of ElementWriter<TruncatedStringElement>

        public override ReportPdfElement Get(TruncatedStringElement element, Repo repo, float parentWidth)
        {
            try
            {
                if (parentWidth != 0)
                    parentWidth -= 2;

                // The Content is cast with "as", so content that is not a Stack reaches the Stack
                // writer as null.
                var stack = element.Content as Stack;
                return repo.Get(typeof (Stack)).Get(stack, repo, parentWidth);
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
