using HtmlAgilityPack;

namespace HtmlTextExtractor.NodeConverters
{
    /// <summary>
    /// Text written before and after the content of every HTML node named NodeName when a page
    /// is turned into plain text.
    /// </summary>
    public interface INodeConverter
    {
        string NodeName { get; }

        string GetPrefix(HtmlNode node);

        string GetSuffix(HtmlNode node);
    }
}
