/*
 * Writes a collection of pair-string lists by passing each list to the repo, with the collection's
 * division line and a line break between consecutive lists.
 */
using System;
using System.Linq;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.DOC
{
    /// <summary>
    /// Doc ListOfPairStringElementCollection Writer
    /// </summary>
    public class ListOfPairStringElementCollectionWriter : ElementWriter<ListOfPairStringElementCollection>
    {
        /// <summary>
        /// Write
        /// </summary>
        public override void Write(ListOfPairStringElementCollection element, Repo repo)
        {
            // A null or empty collection writes nothing at all.
            if (element != null && element.Count() > 0)
            {
                int countLists = element.Count();
                for (int i = 0; i < countLists; i++)
                {
                    repo.Write((Elements.IElement)element.ElementAt(i));
                    // With three lists, separators follow only the first and second.
                    if (i < countLists - 1)
                    {
                        repo.DocumentBuilder.Write(element.DivisionLine);
                        repo.DocumentBuilder.Writeln();
                    }
                }
            }
        }
    }
}
