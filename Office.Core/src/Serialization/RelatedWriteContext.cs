using System.IO;
using System.IO.Packaging;
using System.Xml;

namespace Office.Core.Serialization
{
    /// <summary>
    /// A WriteContext that also creates an Open XML relationship and stream.
    /// </summary>
    public class RelatedWriteContext : WriteContext
    {
        private readonly Stream stream;
        private readonly PackageRelationship rel;

        internal RelatedWriteContext(string prefix, string namespaceUri, XmlWriter writer, PackagePart part, Stream stream, PackageRelationship relationship)
            : base(prefix, namespaceUri, writer, part)
        {
            this.stream = stream;
            this.rel = relationship;
        }

        /// <summary>
        /// The writer is closed before the stream so that buffered XML reaches the part. The base
        /// Dispose is not called.
        /// </summary>
        public override void Dispose()
        {
            this.Writer.Close();
            stream.Close();
        }

        /// <summary>
        /// The Open XML PackageRelationship for the related part.
        /// </summary>
        public PackageRelationship Relationship
        {
            get { return rel; }
        }
    }
}
