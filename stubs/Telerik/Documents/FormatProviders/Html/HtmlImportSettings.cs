// Stand-in for Telerik's HTML format provider, written for this project from the calls its parts
// make.
namespace Telerik.Windows.Documents.FormatProviders.Html
{
    public class HtmlImportSettings
    {
        /// <summary>
        /// Whether font properties come from the default style sheet rather than the HTML; this
        /// stand-in reads text only, so fonts are the box's either way.
        /// </summary>
        public bool UseDefaultStylesheetForFontProperties { get; set; }
    }
}
