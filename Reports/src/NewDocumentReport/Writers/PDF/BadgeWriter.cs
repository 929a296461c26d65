/*
 * Draws a badge as its content text, prefixed by two spaces, in white bold size-9 type, wrapped in
 * a gray Border with padding 3. The repository renders that Border, so border and text layout
 * happen in their own writers. A failure is logged and becomes the repository's null table with
 * zero composite width.
 */
using System;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Strings;
using System.Drawing;
using System.Drawing.Printing;
using Services.Logger;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class BadgeWriter : ElementWriter<Badge>
    {
        public override ReportPdfElement Get(Badge element, Repo repo, float parentWidth)
        {
            try
            {
                // A nonzero width loses 2 before it is passed on. Zero stays zero, which the
                // border code treats as no width limit.
                if (parentWidth != 0)
                    parentWidth -= 2;

                return repo.Get(new Border(Color.Gray, 
                    new StringElement("  " + element.Content, Color.White){Size = 9, Style = FontStyle.Bold})
                {
                    Padding = 3,
                }, parentWidth);
            }
            catch (Exception ex)
            {
                if (element != null) ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return new ReportPdfElement(repo.CreateNullTable(), "", parentWidth, 0);
            }
        }
    }
}
