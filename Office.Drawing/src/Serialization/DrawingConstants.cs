/*
 * Collects the fixed strings used when reading and writing DrawingML parts: namespace URIs,
 * relationship types and content types for drawings and themes, and the relationship types for
 * embedded video and audio. Two ready-made XmlNamespace values pair a prefix with its URI so that
 * serializers can share them.
 */
using Office.Core.Serialization;

namespace Office.Drawing.Serialization
{
    public static class DrawingConstants
    {

        internal const string videoRelationship =
            @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/video";
        internal const string audioRelationship =
            @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/audio";


        public const string DrawingContentType =
            @"application/vnd.openxmlformats-officedocument.drawing+xml";
        public const string DrawingNamespaceUri =
            @"http://schemas.openxmlformats.org/drawingml/2006/main";
        public const string DrawingPrefix =
            "a";
        public const string DrawingRelationshipType =
            @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
        internal const string CompatibilityNamespaceUri =
            @"http://schemas.openxmlformats.org/drawingml/2006/compatibility";

        public const string ThemeRelationshipType =
            @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
        public const string ThemeContentType =
            @"application/vnd.openxmlformats-officedocument.theme+xml";

        /// <summary>
        /// Pairs the "a" prefix with the DrawingML main namespace; the compatibility namespace
        /// below pairs "com" with its URI in the same way.
        /// </summary>
        public static readonly XmlNamespace DrawingNamespace =
            new XmlNamespace(DrawingPrefix, DrawingNamespaceUri, false);

        internal static readonly XmlNamespace CompatibilityNamespace =
            new XmlNamespace("com", CompatibilityNamespaceUri, false);

    }
}
