using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace UsersUtil.HTML
{
    /// <summary>
    /// The readable text of a message body that may be HTML: the text of the document without its
    /// scripts, styles and comments, with line breaks where the blocks and breaks were. Text that
    /// is not HTML comes back as it is.
    /// </summary>
    public static class TextExtractor
    {
        private static readonly Regex TagPattern = new Regex(@"<\s*/?\s*[a-zA-Z][^>]*>", RegexOptions.Compiled);

        public static string Extract(string text)
        {
            if (string.IsNullOrEmpty(text) || !TagPattern.IsMatch(text))
            {
                return text ?? string.Empty;
            }
            var document = new HtmlDocument();
            document.LoadHtml(text);
            var result = new StringBuilder();
            Append(document.DocumentNode, result);
            return Regex.Replace(result.ToString(), @"[ \t]*(\r?\n)[ \t]*", Environment.NewLine).Trim();
        }

        private static void Append(HtmlNode node, StringBuilder result)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Comment:
                    return;
                case HtmlNodeType.Text:
                    result.Append(Regex.Replace(WebUtility.HtmlDecode(((HtmlTextNode)node).Text), @"\s+", " "));
                    return;
            }
            var name = node.Name.ToLowerInvariant();
            if (name == "script" || name == "style" || name == "head" || name == "title")
            {
                return;
            }
            bool isBlock = name == "p" || name == "div" || name == "tr" || name == "li" || name == "table" || name == "blockquote"
                           || (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]));
            if (isBlock)
            {
                result.AppendLine();
            }
            foreach (var child in node.ChildNodes)
            {
                Append(child, result);
            }
            if (name == "br" || isBlock)
            {
                result.AppendLine();
            }
        }
    }
}
