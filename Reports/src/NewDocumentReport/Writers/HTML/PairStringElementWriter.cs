/*
 * Renders a labelled value as a stacked div: an optional bold caption followed by either a single
 * value or one line per list item, each optionally wrapped in an external link. StructeredContent
 * decides whether items are passed on as elements or turned into string elements first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class PairStringElementWriter : ElementWriter<PairStringElement>
    {
        public override XElement Get(PairStringElement element, Repo repo)
        {
            return new XElement("div",
                                new XAttribute("class", "stack"),                                
                                GetPairElements(element, repo));
        }

        /// <summary>
        /// Yields children lazily; the XElement constructor in Get enumerates them at once.
        /// </summary>
        private static IEnumerable<XElement> GetPairElements(PairStringElement element, Repo repo)
        {
            var content = element.Content;
            // A string is not an IEnumerable<object>, because variance does not cover char, so
            // plain text values take the single-value branch.
            var list = content.Value as IEnumerable<object>;

            // With HideIfEmpty set, nothing is emitted for a null value, a value with empty text
            // or an empty list.
            if (!element.HideIfEmpty || (content.Value != null && content.Value.ToString() != "" && (list == null || list.Any())))
            {
                var hasHyperlinks = element.LinkTargets != null && element.LinkTargets.Any(t => !string.IsNullOrEmpty(t));
                if (!string.IsNullOrEmpty(content.Key))
                {
                    yield return repo.Get(new Strong(content.Key + ": "));
                }
                // A caption shown as a title is followed by a line break, so the value starts on
                // its own line.
                if (element.CaptionAsTitle)
                {
                    yield return new XElement("br");
                }

                if (list != null)
                {
                    if (list.Count() > 0)
                    {
                        for (int index = 0; index < list.Count(); index++)
                        {
                            // Null or blank list items are skipped, with no break written for
                            // them.
                            if (list.ElementAt(index) != null && !string.IsNullOrEmpty(list.ElementAt(index).ToString()))
                            {
                                if (hasHyperlinks)
                                {
                                    // LinkTargets is read at the item's own index, so it needs an
                                    // entry at every list position that holds a value.
                                    var link = repo.Get(new ExternalReference(element.StructeredContent ? (IElement)list.ElementAt(index) : new StringElement(list.ElementAt(index).ToString()), element.LinkTargets.ElementAt(index)));
                                    yield return link;
                                }
                                else
                                {
                                    yield return repo.Get(element.StructeredContent ? (IElement)list.ElementAt(index) : new StringElement(list.ElementAt(index).ToString()));
                                }
                                yield return new XElement("br");
                            }
                        }
                    }
                }
                else if (content.Value != null && !string.IsNullOrEmpty(content.Value.ToString()))
                {
                    // A single value takes the first link target.
                    yield return hasHyperlinks ?
                        repo.Get(new ExternalReference(element.StructeredContent ? (IElement)content.Value : new StringElement(content.Value.ToString()), element.LinkTargets.ElementAt(0))) :
                        repo.Get(element.StructeredContent ? (IElement)content.Value : new StringElement(content.Value.ToString()));
                }
            }
        }
    }
}
