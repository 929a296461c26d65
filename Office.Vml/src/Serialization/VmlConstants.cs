/*
 * Gathers the namespace URIs and prefixes, the relationship type and the content type used when
 * reading and writing VML parts. Each XmlNamespace pairs a short prefix with its URI, and all five
 * are created with the same false flag.
 */
using Office.Core.Serialization;

namespace Office.Vml.Serialization
{
    public class VmlConstants
    {
        public const string OfficeNamespaceUri = @"urn:schemas-microsoft-com:office:office";
        public const string VmlNamespaceUri = @"urn:schemas-microsoft-com:vml";
        internal const string ExcelNamespaceUri = @"urn:schemas-microsoft-com:office:excel";
        internal const string WordNamespaceUri = @"urn:schemas-microsoft-com:office:word";

        /// <summary>
        /// The relationship type and content type under which a VML drawing part is linked into and
        /// stored in an Open XML package.
        /// </summary>
        public const string VmlRelationshipUri = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
        public const string VmlContentType = @"application/vnd.openxmlformats-officedocument.vmlDrawing";

        internal static XmlNamespace PowerpointNamespace = new XmlNamespace(@"vmlp", @"urn:schemas-microsoft-com:office:powerpoint", false);
        internal static readonly XmlNamespace OfficeNamespace = new XmlNamespace(@"o", OfficeNamespaceUri, false);
        public static readonly XmlNamespace ExcelNamespace = new XmlNamespace(@"x", ExcelNamespaceUri, false);
        public static readonly XmlNamespace VmlNamespace = new XmlNamespace(@"v", VmlNamespaceUri, false);
        internal static XmlNamespace WordNamespace = new XmlNamespace(@"wvml", WordNamespaceUri, false);
    }
}
