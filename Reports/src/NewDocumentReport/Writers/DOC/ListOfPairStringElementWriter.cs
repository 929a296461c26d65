/*
 * Writes a list of string pairs by passing each pair element in turn to the repo, which writes it
 * to the document.
 */
using System;
using System.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.DOC
{
    /// <summary>
    /// DOC ListOfPairStringElement Writer
    /// </summary>
    public class ListOfPairStringElementWriter : ElementWriter<ListOfPairStringElement>
    {
        /// <summary>
        /// Write
        /// </summary>
        public override void Write(ListOfPairStringElement element, Repo repo)
        {
            if (element.Count() > 0)
            {
                foreach (PairStringElement pairElement in element)
                {
                    // Null entries are skipped without output, so the remaining pairs are still
                    // written in order.
                    if (pairElement != null)
                    {
                        repo.Write(pairElement);
                    }
                }
            }
        }
    }
}
