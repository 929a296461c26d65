/*
 * Page event handler that draws a footer on each page end. It builds a borderless two-column table
 * with the optional text on the left and the page number on the right, and writes it straight onto
 * the page content just above the bottom margin. The text is fixed once at construction and reused
 * for every page.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;


using Services.Logger;

namespace Reports.NewDocumentReport.Writers.PDF
{
	/// <summary>
	/// Create footer at the pdf doc
	/// </summary>
    public class PdfPage : PdfPageEventHelper
    {
	    /// <summary>
	    /// When null, the footer's left cell is left blank.
	    /// </summary>
	    private readonly string _textToAdd;

	    public PdfPage(string textToAdd = null)
	    {
		    _textToAdd = textToAdd;
	    }

	    /// <summary>
		/// Get footer`s font style
		/// </summary>
		/// <returns></returns>
		protected Font GetFont()
        {
            // A new gray, bold, 9-point font is created on each call, using the repository's base
            // font.
            return new Font(Repo.CreateBaseFont(), 9, Font.BOLD, new BaseColor(128, 128, 128));
        }
        /// <summary>
        /// For start page pdf report
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="doc"></param>
        public override void OnStartPage(PdfWriter writer, Document doc)
        {
            
        }

		/// <summary>
		/// For end page pdf report
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="doc"></param>
        public override void OnEndPage(PdfWriter writer, Document doc)
        {

            Font ffont = GetFont();
            // The table spans the full page width, ignoring the margins, so its columns line up
            // with the page edges.
            PdfPTable table = new PdfPTable(2)
            {
                TotalWidth = doc.PageSize.Width,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            // The columns split the width 90 to 10; for an A4 width of 595 points, that gives
            // 535.5 and 59.5.
            table.SetWidths(new float[] { doc.PageSize.Width * 0.9f, doc.PageSize.Width * 0.1f });
            // Empty text still produces a cell, so the page number stays in the right column.
            var paragraph = new Paragraph(_textToAdd ?? string.Empty, ffont);
			PdfPCell cell_mk = new PdfPCell(paragraph)
            {
                Border = PdfPCell.NO_BORDER,
                PaddingLeft = 10f,
                HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                NoWrap = false,

            };
            table.AddCell(cell_mk);
            var paragraph1 = new Paragraph(doc.PageNumber.ToString(), ffont);
			PdfPCell cell_mk1 = new PdfPCell(paragraph1)
            {
                Border = PdfPCell.NO_BORDER,
                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                PaddingRight = 10f,
                PaddingBottom = 10f,
            };
            table.AddCell(cell_mk1);
            // Rows 0 to -1 mean all rows. The table's top edge is placed at the left edge, 10
            // points above the bottom margin; with a bottom margin of 30, the y coordinate is 40.
            table.WriteSelectedRows(0, -1, 0, (doc.BottomMargin + 10), writer.DirectContent);
        }
    }
}
