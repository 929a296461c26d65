using System.IO;
using System.IO.Packaging;
using System.Xml;

namespace Office.Core.Serialization
{
    /// <summary>
    /// A document context over another part of the package, reached through a relationship; the
    /// counterpart of RelatedWriteContext. It owns its reader and the part's stream, and shares
    /// the data dictionary of the context that opened it.
    /// </summary>
    public class RelatedReadContext : ReadContext
    {
        private readonly Stream stream;
        private readonly PackageRelationship rel;

        internal RelatedReadContext(ReadContext parent, PackagePart part, Stream stream, PackageRelationship relationship,
                                    string namespaceUri)
            : base(XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null }), part, namespaceUri)
        {
            this.stream = stream;
            this.rel = relationship;
            CopyDataFrom(parent);
        }

        /// <summary>
        /// The relationship that leads to the part read here.
        /// </summary>
        public PackageRelationship Relationship
        {
            get { return rel; }
        }

        public override void Dispose()
        {
            Reader.Close();
            stream.Close();
        }
    }
}
