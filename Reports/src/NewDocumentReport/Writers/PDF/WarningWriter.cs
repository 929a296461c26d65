/*
 * Renders the warning's content inside a single light-blue cell, sizing the table to the content's
 * composite width capped at the available width. A failure gives the null table.
 */
using System;
using System.Drawing;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Services.Logger;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class WarningWriter : ElementWriter<Warning>
    {
        #region Overrides of ElementWriter<Warning>

        public override ReportPdfElement Get(Warning element, Repo repo, float parentWidth)
        {
            try
            {
                if (parentWidth != 0)
                    parentWidth -= 2;

                var table = repo.CreatePdfTable(1);
                var cellContent = repo.CreateAbstractCell();
                cellContent.BackgroundColor = new BaseColor(Color.LightBlue);
                var rpe = repo.Get(element.Content, parentWidth);
                cellContent.AddElement(rpe.Element);
                table.AddCell(cellContent);
                // A zero width means no cap. For example, composite 150 against width 98 gives a
                // 98-wide table.
                table.SetTotalWidth(new float[] { parentWidth != 0 && rpe.CompositeWidth > parentWidth ? parentWidth : rpe.CompositeWidth});
                // The width returned is the available width, not the table's actual total.
                return new ReportPdfElement(table, "", parentWidth, rpe.CompositeWidth);
            }
            catch (Exception ex)
            {
                if (element != null) ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return new ReportPdfElement(repo.CreateNullTable(), "", parentWidth, 0);
            }
        }

        #endregion
    }
}
