/*
 * Holds a fixed prefix and suffix for one HTML node name and returns them unchanged for any node,
 * so the HtmlNode passed to GetPrefix and GetSuffix is ignored; the shorter constructors fill a
 * missing prefix or suffix with an empty string.
 */
using HtmlAgilityPack;

namespace HtmlTextExtractor.NodeConverters
{
    internal class NodeConverter : INodeConverter
    {
        public NodeConverter(string nodeName) : this(nodeName, "")
        {
        }

        public NodeConverter(string nodeName, string prefix) : this(nodeName, prefix, "")
        {
        }

        public NodeConverter(string nodeName, string prefix, string suffix)
        {
            NodeName = nodeName;
            Prefix = prefix;
            Suffix = suffix;
        }

        public string NodeName { get; private set; }

        public string Prefix { get; private set; }

        public string Suffix { get; private set; }

        public string GetPrefix(HtmlNode node)
        {
            return Prefix;
        }

        public string GetSuffix(HtmlNode node)
        {
            return Suffix;
        }
    }
}
