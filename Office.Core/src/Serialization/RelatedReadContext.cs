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
        private Stream stream;
        private readonly PackageRelationship rel;

        internal RelatedReadContext(ReadContext parent, PackagePart part, Stream stream, PackageRelationship relationship,
                                    string namespaceUri)
            : base(CreateReader(stream), part, namespaceUri)
        {
            this.stream = stream;
            this.rel = relationship;
            CopyDataFrom(parent);
        }

        private static XmlReader CreateReader(Stream stream)
        {
            return XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null });
        }

        /// <summary>
        /// Goes back to the start of the part, so it can be read again from its root element.
        /// </summary>
        public void Reset()
        {
            Reader.Close();
            stream.Close();
            stream = Part.GetStream();
            Restart(CreateReader(stream));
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
