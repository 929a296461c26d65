/*
 * Renders a collection of pair-string lists as one stacked div, placing the collection's
 * DivisionLine text between consecutive items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using System;
using Common.Resources;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class ListOfPairStringElementCollectionWriter : ElementWriter<ListOfPairStringElementCollection>
    {
        public override XElement Get(ListOfPairStringElementCollection element, Repo repo)
        {
            if (element == null) return null;
            // Null or empty input yields null instead of an empty div.
            if (element.Count() == 0) return null;
            List<XElement> lpsElements = new List<XElement>();
            var count = element.Count();
            for (var i = 0; i < count; i++)
            {
                lpsElements.Add(repo.Get((IElement)element.ElementAt(i)));
                // Separators go only between items: three items give item, line, item, line, item.
                if (i < count - 1)
                {
                    lpsElements.Add(repo.Get(new StringElement(element.DivisionLine)));
                }
            }
            return new XElement("div",
                new XAttribute("class", "stack"),
                lpsElements);            
        }
    }
}
