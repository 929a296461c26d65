using HtmlAgilityPack;
using HtmlTextExtractor.NodeConverters;
using Xunit;

namespace Utils.Tests
{
    public class NodeConverterTests
    {
        [Fact]
        public void GetPrefixAndSuffix_GiveTheFixedTextsForAnyNodeAndDefaultToEmpty()
        {
            var document = new HtmlDocument();
            document.LoadHtml("<p>one</p><p class='x'>two<br>three</p>");
            var paragraphs = document.DocumentNode.SelectNodes("//p");
            var lineBreak = document.DocumentNode.SelectSingleNode("//br");

            INodeConverter paragraph = new NodeConverter("p", "\n", "\n\n");
            Assert.Equal("p", paragraph.NodeName);
            foreach (var node in paragraphs)
            {
                Assert.Equal("\n", paragraph.GetPrefix(node));
                Assert.Equal("\n\n", paragraph.GetSuffix(node));
            }

            INodeConverter br = new NodeConverter("br", "\n");
            Assert.Equal("\n", br.GetPrefix(lineBreak));
            Assert.Equal("", br.GetSuffix(lineBreak));

            INodeConverter plain = new NodeConverter("span");
            Assert.Equal("", plain.GetPrefix(lineBreak));
            Assert.Equal("", plain.GetSuffix(lineBreak));
        }
    }
}
