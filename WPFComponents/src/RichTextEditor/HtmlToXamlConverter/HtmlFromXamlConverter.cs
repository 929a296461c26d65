using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace WPFComponents.RichTextEditor.HtmlToXamlConverter
{
    /// <summary>
    /// Turns WPF flow content (as a rich text box saves it: a Section of paragraphs, lists, runs,
    /// spans, line breaks and links) into HTML: p, ul/ol/li, b, i, u, a and br. Bold, italic and
    /// underline set as attributes of a run or span count as well. Elements it does not know give
    /// their content.
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        /// <summary>
        /// The HTML of the content, as a whole document (html and body) when asFullDocument is set.
        /// </summary>
        public static string ConvertXamlToHtml(string xamlString, bool asFullDocument)
        {
            var html = new StringBuilder();
            if (!string.IsNullOrEmpty(xamlString))
            {
                WriteNode(XElement.Parse(xamlString, LoadOptions.PreserveWhitespace), html);
            }
            return asFullDocument ? "<html><body>" + html + "</body></html>" : html.ToString();
        }

        private static void WriteNode(XNode node, StringBuilder html)
        {
            var text = node as XText;
            if (text != null)
            {
                html.Append(WebUtility.HtmlEncode(text.Value));
                return;
            }

            var element = node as XElement;
            if (element == null)
            {
                return;
            }

            string tag;
            string attributes = string.Empty;
            switch (element.Name.LocalName)
            {
                case "Paragraph":
                    tag = "p";
                    break;
                case "List":
                    var marker = (string)element.Attribute("MarkerStyle");
                    tag = marker == "Decimal" || marker == "LowerLatin" || marker == "UpperLatin" || marker == "LowerRoman" || marker == "UpperRoman" ? "ol" : "ul";
                    break;
                case "ListItem":
                    tag = "li";
                    break;
                case "Bold":
                    tag = "b";
                    break;
                case "Italic":
                    tag = "i";
                    break;
                case "Underline":
                    tag = "u";
                    break;
                case "Hyperlink":
                    tag = "a";
                    var uri = (string)element.Attribute("NavigateUri");
                    if (uri != null)
                    {
                        attributes = " href=\"" + WebUtility.HtmlEncode(uri) + "\"";
                    }
                    break;
                case "LineBreak":
                    html.Append("<br/>");
                    return;
                case "Run":
                    var runText = (string)element.Attribute("Text");
                    if (runText != null)
                    {
                        WriteFormatted(element, html, h => h.Append(WebUtility.HtmlEncode(runText)));
                        return;
                    }
                    tag = null;
                    break;
                default:
                    tag = null;
                    break;
            }

            System.Action<StringBuilder> content = h =>
            {
                foreach (var child in element.Nodes().Where(n => !(n is XElement) || !((XElement)n).Name.LocalName.Contains(".")))
                {
                    WriteNode(child, h);
                }
            };

            if (tag == null)
            {
                WriteFormatted(element, html, content);
                return;
            }

            html.Append('<').Append(tag).Append(attributes).Append('>');
            WriteFormatted(element, html, content);
            html.Append("</").Append(tag).Append('>');
        }

        /// <summary>
        /// Wraps the content in b, i and u for the FontWeight, FontStyle and TextDecorations the
        /// element sets.
        /// </summary>
        private static void WriteFormatted(XElement element, StringBuilder html, System.Action<StringBuilder> content)
        {
            var bold = ((string)element.Attribute("FontWeight") ?? string.Empty) == "Bold";
            var italic = ((string)element.Attribute("FontStyle") ?? string.Empty) == "Italic";
            var underline = ((string)element.Attribute("TextDecorations") ?? string.Empty).Contains("Underline");

            if (bold) html.Append("<b>");
            if (italic) html.Append("<i>");
            if (underline) html.Append("<u>");
            content(html);
            if (underline) html.Append("</u>");
            if (italic) html.Append("</i>");
            if (bold) html.Append("</b>");
        }
    }
}
