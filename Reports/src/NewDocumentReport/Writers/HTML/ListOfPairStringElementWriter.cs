/*
 * Renders a list of pair-string elements as one stacked div with one rendered child per non-null
 * entry; an empty list yields null so no empty container is produced.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class ListOfPairStringElementWriter : ElementWriter<ListOfPairStringElement>
    {
        public override XElement Get(ListOfPairStringElement element, Repo repo)
        {
            if (element.Count()==0)return null;
            var pseElements = new List<XElement>();
            foreach (var pse in element)
                if (pse != null)
                    pseElements.Add(repo.Get(pse));
           
            return new XElement("div",
                   new XAttribute("class", "stack"),                                    
                   pseElements);            
        }
    }
}
