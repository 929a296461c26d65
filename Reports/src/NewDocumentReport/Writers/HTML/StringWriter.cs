/*
 * Renders a string element as a span whose class combines style keys from Repo. The span is
 * wrapped in u when the style is exactly underline. Only non-default values produce keys: black
 * text and size 9 add nothing.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements.Strings;
using System.Drawing;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class StringWriter : ElementWriter<StringElement>
    {
        /// <summary>
        /// A null content falls back to a non-breaking space character, so it is
        /// output as a blank space.
        /// </summary>
        public override XElement Get(StringElement element, Repo repo)
        {
            var value = element.Content ?? "\u00A0";
            var className = GetClass(element, repo);

            // An exact comparison, so a combined style such as bold plus underline is not wrapped.
            if (element.Style == System.Drawing.FontStyle.Underline)
            {
                return new XElement("u", new XElement("span",
                    new XAttribute("class", className),
                    value,
                    new XAttribute("id", element.Id ?? "")));
            }

            // The id attribute is always written, and is empty when the element has none.
            return new XElement("span", new XAttribute("class", className), value, new XAttribute("id", element.Id ?? ""));
        }

        private string GetClass(StringElement element, Repo repo)
        {
            var style = "";

            if (element.Color != Color.Black)
            {
                style += repo.GetColorKey(element.Color);
            }

            // Example: red at size 12 gives "c1 s12" (key numbers depend on call order), black at
            // size 12 gives " s12", and black at size 9 gives "".
            if (element.Size != 9)
            {
                style += " " + repo.GetSizeKey(element.Size);
            }

            return style;
        }
    }
}
