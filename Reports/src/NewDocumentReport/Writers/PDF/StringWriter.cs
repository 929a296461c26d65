/*
 * Turns a styled string into an iText Phrase, or into a Paragraph when a horizontal alignment is
 * set. The repo converts the pixel size to points, and the text goes through repo.SupportRtl. The
 * reported composite width is the measured string width plus two. Errors are logged and give an
 * empty Phrase.
 */
namespace Reports.NewDocumentReport.Writers.PDF
{
    using System;
    using System.Drawing;
    using iTextSharp.text;
    using Reports.NewDocumentReport.Elements.Strings;
    using Services.Logger;
    using Font = System.Drawing.Font;
    using Phrase = iTextSharp.text.Phrase;

    public class StringWriter : ElementWriter<StringElement>
    {
        public override ReportPdfElement Get(StringElement element, Repo repo, float parentWidth)
        {
            try
            {
                // Underline is drawn as a chunk decoration, so a style of exactly Underline gets a
                // Regular iText font. Any other style is cast straight to iText's integer style.
                var underline = element.Style == FontStyle.Underline;
                if (parentWidth != 0f)
                    parentWidth -= 2;

                var size = repo.PixelsToPoints(element.Size);

                var font = new iTextSharp.text.Font(repo.PdfFont, size,
                    (int) (element.Style == FontStyle.Regular || underline ? FontStyle.Regular : element.Style),
                    new BaseColor(element.Color));

                var txt = repo.SupportRtl(element.Content);

                var chunk = new Chunk(txt, font);
                if (underline)
                    chunk.SetUnderline(0.5f, -1.5f);
                // A non-empty Id marks the chunk as a named local destination that links can jump
                // to; a null Id counts as empty.
                if ((element.Id ?? "").Length > 0)
                    chunk.SetLocalDestination(element.Id);
                var iTextElement = new Anchor(size, chunk);
                // The width is measured on the original content, not on the RTL-processed text.
                var maxWidth = repo.GetStringWidth(element.Content, size) + 2;

                var phrase = new Phrase(size) {iTextElement};

                if (!string.IsNullOrEmpty(element.HorizontalAlignment))
                {
                    // Only "Right" aligns right; any other non-empty value, "Center" included,
                    // aligns left.
                    var paragraph = new Paragraph(phrase)
                                        {
                                            Alignment = element.HorizontalAlignment == "Right"
                                                            ? Element.ALIGN_RIGHT
                                                            : Element.ALIGN_LEFT
                                        };
                    return new ReportPdfElement(paragraph, "", parentWidth, maxWidth);
                }
                return new ReportPdfElement(phrase, "", parentWidth, maxWidth);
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
