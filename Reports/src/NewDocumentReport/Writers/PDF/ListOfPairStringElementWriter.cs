/*
 * Gathers the phrases produced for each inner element into one paragraph, one per line, and asks
 * iTextSharp not to split that paragraph across pages.
 */
using System;
using System.Linq;

using iTextSharp.text;

using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.PDF
{

	/// <summary>
	/// Write list of pair string element
	/// </summary>
    public class ListOfPairStringElementWriter : ElementWriter<ListOfPairStringElement>
    {
        #region implementations

        public override ReportPdfElement Get(ListOfPairStringElement element, Repo repo, float parentWidth)
        {
            // An empty collection returns null, so nothing is written for it.
            if (element.Count() == 0) { return null; }

            // Zero fixed leading plus a multiplier of 1 makes the line spacing follow the font
            // size.
            Paragraph paragraph = new Paragraph() { KeepTogether = true, Leading = 0, MultipliedLeading = 1 };

            for (int i = 0; i < element.Count(); i++)
            {
                if (element.ElementAt(i) != null)
                {
                    ReportPdfElement innElement = repo.Get(element.ElementAt(i), parentWidth);
                    if (innElement != null)
                    {
                        // Paragraph derives from Phrase, so both kinds of result pass this test,
                        // while tables and other results are dropped.
                        if (innElement.Element is Phrase)
                        {
                            paragraph.Add(innElement.Element);

                            // The line break is decided by index. The last position gets none,
                            // even when an earlier item was skipped.
                            if (i != element.Count() - 1)
                            {
                                paragraph.Add(Chunk.Newline);
                            }
                        }
                    }
                }
            }

            return new ReportPdfElement(paragraph, "", parentWidth, parentWidth);
        }

        #endregion
    }
}
