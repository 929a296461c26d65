/*
 * Renders a Stack as a div with class "stack" whose children come from sending each item back
 * through Repo. Horizontal stacks keep the children as returned, side by side. Vertical stacks
 * drop null results and add a br after each inline child, so every item starts on a new line.
 */
using System;
using System.Linq;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using System.Collections.Generic;
using Utils;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class StackWriter : ElementWriter<Stack>
    {
        public override XElement Get(Stack element, Repo repo)
        {
            return 
                new XElement("div", 
                    new XAttribute("class", "stack"), 
                    GetInnerElements(element, repo)
                    );
        }

        private IEnumerable<XElement> GetInnerElements(Stack element, Repo repo)
        {
            // Copying into a list renders all children now, rather than when the div is
            // serialized.
            var elements= new List<XElement>(repo.Get(element.Cast<IElement>()));

            if (element.Orientation == Stack.OrientationType.Horizontal)
            {
                return elements;
            }

            return AddBr(elements);
        }

        private IEnumerable<XElement> AddBr(IEnumerable<XElement> items)
        {
            foreach (var el in items)
            {
                if (el != null)
                {
                    yield return el;
                    // Block-level results such as div or table already break the line, so only
                    // inline ones get a br.
                    if(IsInline(el)) yield return new XElement("br");
                }
            }
        }

        private static bool IsInline(XElement el)
        {
            // The name is lowercased first, so "SPAN" matches as well as "span".
            switch (el.Name.LocalName.ToLower())
            {
                case "span":
                case "strong":
                case "small":
                case "a":
                    return true;
            }
            return false;
        }
    }
}
