/*
 * Merges the paragraphs produced for each inner element into one paragraph and puts the
 * collection's division line between them.
 */
using System.Linq;

using iTextSharp.text;
using iTextSharp.text.pdf;

using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.PDF
{
	/// <summary>
	/// Write list of pair string element
	/// </summary>
    public class ListOfPairStringElementCollectionWriter : ElementWriter<ListOfPairStringElementCollection>
    {
		public override ReportPdfElement Get(ListOfPairStringElementCollection element, Repo repo, float parentWidth)
        {
            // An empty collection produces no PDF element at all.
            if (element.Count() == 0) { return null; }
			var paragraph = new Paragraph()
			{
				Leading = 0,
				MultipliedLeading = 1
			};
			for (var i = 0; i < element.Count(); i++)
			{
				// The cast makes the repository choose a writer by the item's runtime type.
				var innElement = repo.Get((Elements.IElement)element.ElementAt(i), parentWidth);
				if (innElement != null)
				{
					var innParagraph = innElement.Element as Paragraph;
					// Inner results that are not paragraphs are skipped without a separator.
					if (innParagraph != null)
					{
						paragraph.Add(innParagraph);
						if (i != element.Count() - 1)
						{
							//separator
							var innPhrase = new Phrase(new Chunk(element.DivisionLine == "\n" ? element.DivisionLine : element.DivisionLine + "\n", innParagraph.Font));
							paragraph.Add(innPhrase);
						}
					}
				}
			}
			return new ReportPdfElement(paragraph, "", parentWidth, parentWidth);
        }
    }
}
