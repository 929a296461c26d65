using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using HtmlAgilityPack;

namespace WPFComponents.RichTextEditor.HtmlToXamlConverter
{
    /// <summary>
    /// Turns HTML into WPF flow content: paragraphs (p, div, headings, ...), lists (ul, ol, li),
    /// line breaks, bold, italic, underlined and linked text. Other elements give their content;
    /// text outside any block goes into a paragraph of its own.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        internal const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly string[] BlockElements = { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "table", "tr", "body", "html" };

        /// <summary>
        /// The XAML of a Section holding the HTML's content, or of a FlowDocument when
        /// asFlowDocument is set.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var html = new HtmlDocument();
            html.LoadHtml(htmlString ?? string.Empty);

            var output = new StringBuilder();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement(asFlowDocument ? "FlowDocument" : "Section", XamlNamespace);
                var converter = new Converter(writer);
                converter.WriteBlocks(html.DocumentNode);
                converter.CloseParagraph();
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        private class Converter
        {
            private readonly XmlWriter _writer;
            private bool _paragraphOpen;

            public Converter(XmlWriter writer)
            {
                _writer = writer;
            }

            public void WriteBlocks(HtmlNode parent)
            {
                foreach (var node in parent.ChildNodes)
                {
                    var name = node.Name.ToLowerInvariant();
                    if (node.NodeType == HtmlNodeType.Element && (name == "ul" || name == "ol"))
                    {
                        CloseParagraph();
                        WriteList(node, name == "ol");
                    }
                    else if (node.NodeType == HtmlNodeType.Element && BlockElements.Contains(name))
                    {
                        CloseParagraph();
                        WriteBlocks(node);
                        CloseParagraph();
                    }
                    else if (node.NodeType == HtmlNodeType.Element && (name == "head" || name == "script" || name == "style" || name == "title"))
                    {
                    }
                    else
                    {
                        WriteInline(node);
                    }
                }
            }

            private void WriteList(HtmlNode list, bool ordered)
            {
                _writer.WriteStartElement("List", XamlNamespace);
                _writer.WriteAttributeString("MarkerStyle", ordered ? "Decimal" : "Disc");
                foreach (var item in list.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Element && n.Name.Equals("li", StringComparison.OrdinalIgnoreCase)))
                {
                    _writer.WriteStartElement("ListItem", XamlNamespace);
                    WriteBlocks(item);
                    CloseParagraph();
                    _writer.WriteEndElement();
                }
                _writer.WriteEndElement();
            }

            private void OpenParagraph()
            {
                if (!_paragraphOpen)
                {
                    _writer.WriteStartElement("Paragraph", XamlNamespace);
                    _paragraphOpen = true;
                }
            }

            public void CloseParagraph()
            {
                if (_paragraphOpen)
                {
                    _writer.WriteEndElement();
                    _paragraphOpen = false;
                }
            }

            private void WriteInline(HtmlNode node)
            {
                if (node.NodeType == HtmlNodeType.Text)
                {
                    var text = WebUtility.HtmlDecode(node.InnerText);
                    if (text.Trim().Length == 0 && !_paragraphOpen)
                    {
                        return;
                    }
                    OpenParagraph();
                    _writer.WriteStartElement("Run", XamlNamespace);
                    _writer.WriteString(text);
                    _writer.WriteEndElement();
                    return;
                }
                if (node.NodeType != HtmlNodeType.Element)
                {
                    return;
                }

                var name = node.Name.ToLowerInvariant();
                if (name == "br")
                {
                    OpenParagraph();
                    _writer.WriteStartElement("LineBreak", XamlNamespace);
                    _writer.WriteEndElement();
                    return;
                }

                string element = null;
                switch (name)
                {
                    case "b":
                    case "strong":
                        element = "Bold";
                        break;
                    case "i":
                    case "em":
                        element = "Italic";
                        break;
                    case "u":
                        element = "Underline";
                        break;
                    case "a":
                        element = "Hyperlink";
                        break;
                }

                if (element == null)
                {
                    WriteBlocks(node);
                    return;
                }

                OpenParagraph();
                _writer.WriteStartElement(element, XamlNamespace);
                var href = node.GetAttributeValue("href", null);
                if (element == "Hyperlink" && href != null && Uri.IsWellFormedUriString(WebUtility.HtmlDecode(href), UriKind.RelativeOrAbsolute))
                {
                    _writer.WriteAttributeString("NavigateUri", WebUtility.HtmlDecode(href));
                }
                foreach (var child in node.ChildNodes)
                {
                    WriteInline(child);
                }
                _writer.WriteEndElement();
            }
        }
    }
}
