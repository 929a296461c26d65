/*
 * Wraps an HTML string element's body in a span as a CDATA section, so its markup is written
 * unescaped. If building that span throws, it logs a warning and returns a span holding the same
 * text as ordinary escaped content.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using System;
    using System.Xml.Linq;

    using Reports.NewDocumentReport.Elements.Strings;

    using Services.Logger;

    public class HtmlStringElementWriter : ElementWriter<HtmlStringElement>
    {
        public override XElement Get(HtmlStringElement element, Repo repo)
        {
            // A null body becomes an empty string, so both the CDATA path and the fallback get
            // non-null text.
            var val = string.IsNullOrEmpty(element.Body) ? string.Empty : element.Body;

            try
            {
                var cdata = new XCData(val);

                return new XElement(
                    "span",
                    cdata,
                    new XAttribute("id", element.Id ?? string.Empty));
            }
            catch(Exception ex)
            {
                ServiceLog.Warning("HTML VALIDATION: {0}",ex.Message);
            }


            return new XElement(
                "span",
                val,
                new XAttribute("id", element.Id ?? string.Empty));
        }
    }
}
