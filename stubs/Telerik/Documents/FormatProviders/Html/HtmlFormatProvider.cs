// Stand-in for Telerik's HTML format provider, written for this project from the calls its parts
// make.
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    /// <summary>
    /// Reads the text of an HTML document: scripts, styles and comments go, block ends and line
    /// breaks start new paragraphs, other tags are dropped and entities decoded.
    /// </summary>
    public class HtmlFormatProvider : ITextBasedDocumentFormatProvider
    {
        private static readonly Regex Hidden = new Regex(@"<!--.*?-->|<(script|style|head)\b.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Break = new Regex(@"<br\b[^>]*>|</(p|div|h[1-6]|li|tr|table|pre|blockquote)\s*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");
        private static readonly Regex Spaces = new Regex(@"[ \t\r\n]+");

        public HtmlFormatProvider()
        {
            ImportSettings = new HtmlImportSettings();
        }

        public HtmlImportSettings ImportSettings { get; set; }

        public RadDocument Import(string input)
        {
            string text = Hidden.Replace(input ?? string.Empty, string.Empty);
            text = Break.Replace(text, "\u2029");
            text = Tag.Replace(text, string.Empty);
            var paragraphs = text.Split('\u2029')
                                 .Select(p => WebUtility.HtmlDecode(Spaces.Replace(p, " ")).Trim())
                                 .Where(p => p.Length > 0);
            return RadDocument.FromParagraphs(paragraphs);
        }
    }
}
