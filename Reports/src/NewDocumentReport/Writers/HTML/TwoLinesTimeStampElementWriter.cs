/*
 * Renders a timestamp as up to two lines. When both date and time are present, it builds a
 * vertical Stack of two strings in the element's color and renders it through Repo, so a br
 * follows each span. When only one is present, it renders that one as a single string. When
 * neither is present, or the element is null, it returns null. Whitespace-only parts count as
 * missing.
 */
using System;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using System.Drawing;
using Reports.NewDocumentReport.Elements.Collections;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class TwoLinesTimeStampElementWriter : ElementWriter<TwoLinesTimeStampElement>
    {
        public override XElement Get(TwoLinesTimeStampElement element, Repo repo)
        {
            if (element == null)
            {
                return null;
            }

            if (!String.IsNullOrWhiteSpace(element.DateString) && !String.IsNullOrWhiteSpace(element.TimeString))
            {
                var stack = new Stack(new IElement[]
                {
                    new StringElement(element.DateString, element.Color),
                    new StringElement(element.TimeString, element.Color),
                })
                {
                    Orientation = Stack.OrientationType.Vertical
                };
                return repo.Get((IElement)stack);
            }

            var str = !String.IsNullOrWhiteSpace(element.DateString)
                          ? element.DateString
                          : element.TimeString;

            if (String.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            return repo.Get(new StringElement(str, element.Color));
        }
    }
}
