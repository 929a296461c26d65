/*
 * Holds the Open XML namespaces with their usual prefixes (mc, r, vt and xsi) and the relationship
 * type URIs for images and hyperlinks. Every XmlNamespace here is built with qualifiedAttributes
 * set to false.
 */
namespace Office.Core.Serialization
{
    /// <summary>
    /// Offers constant XML strings and namespaces used when reading and writing DOCX and XLSX files.
    /// </summary>
    public static class OfficeConstants
    {
        internal const string markupCompatibilityUri = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        internal static XmlNamespace markupCompatibility = new XmlNamespace("mc", markupCompatibilityUri, false);

        const string RelationshipNamespaceUri = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        /// <summary>
        /// Combining this with a local name through the + operator, as in RelationshipNamespace +
        /// "id", gives the qualified name r:id in this namespace.
        /// </summary>
        public static readonly XmlNamespace RelationshipNamespace = new XmlNamespace("r", RelationshipNamespaceUri, false);

        public const string ImageRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
        public const string HyperlinkRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";

        internal static readonly XmlNamespace VariantNamespace = new XmlNamespace("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", false);

        internal static readonly XmlNamespace XsiNamespace = new XmlNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance", false);
    }
}
