/*
 * Declares an Insert extension method for DocumentBuilder that accepts a CompositeNode.
 */
using Aspose.Words;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public static class DocumentBuilderExtensions
    {
        public static void Insert(this DocumentBuilder builder, CompositeNode node)
        {
        }
    }
}
