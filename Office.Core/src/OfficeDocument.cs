using System;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Xml;
using Office.Core.Serialization;

namespace Office.Core
{
    /// <summary>
    /// Base of the documents stored as an Open Packaging Conventions package: the file it came
    /// from and the core and extended document properties, which every kind of document keeps in
    /// package-level parts.
    /// </summary>
    public abstract class OfficeDocument
    {
        private const string corePropertiesRelationship = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
        private const string corePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";
        private const string extendedPropertiesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";
        private const string extendedPropertiesContentType = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
        private const string extendedPropertiesNamespaceUri = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

        private CoreProperties _coreProperties = new CoreProperties();
        private ExtendedProperties _extendedProperties = new ExtendedProperties();

        /// <summary>
        /// The name a document has before it is saved to a file.
        /// </summary>
        protected abstract string DefaultName { get; }

        /// <summary>
        /// The path of the file the document was read from or is saved to; null for a document
        /// that has no file yet.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The file name without its folder, or DefaultName when there is no file.
        /// </summary>
        public string Name
        {
            get { return FileName == null ? DefaultName : Path.GetFileName(FileName); }
        }

        public CoreProperties CoreProperties
        {
            get { return _coreProperties; }
        }

        public ExtendedProperties ExtendedProperties
        {
            get { return _extendedProperties; }
        }

        public void ReadPackage(Package package)
        {
            ReadPackage(package, null);
        }

        /// <summary>
        /// Reads the document from the package; opContext, when given, receives progress.
        /// </summary>
        public abstract void ReadPackage(Package package, BackgroundWorker opContext);

        public abstract void WritePackage(Package package);

        protected void ReadCoreProperties(Package package)
        {
            _coreProperties = readPackagePart<CoreProperties>(package, corePropertiesRelationship);
        }

        protected void ReadExtendedProperties(Package package)
        {
            _extendedProperties = readPackagePart<ExtendedProperties>(package, extendedPropertiesRelationship);
        }

        protected void WriteCoreProperties(Package package)
        {
            writePackagePart(package, _coreProperties, new Uri("/docProps/core.xml", UriKind.Relative),
                             corePropertiesRelationship, corePropertiesContentType, null);
        }

        protected void WriteExtendedProperties(Package package)
        {
            writePackagePart(package, _extendedProperties, new Uri("/docProps/app.xml", UriKind.Relative),
                             extendedPropertiesRelationship, extendedPropertiesContentType, extendedPropertiesNamespaceUri);
        }

        /// <summary>
        /// A package without the part gives empty properties.
        /// </summary>
        private static T readPackagePart<T>(Package package, string relationshipType) where T : IOfficeXmlSerializable, new()
        {
            T result = new T();
            foreach (PackageRelationship relationship in package.GetRelationshipsByType(relationshipType))
            {
                PackagePart part = package.GetPart(PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri));
                using (Stream stream = part.GetStream())
                using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null }))
                {
                    result.ReadXml(new ReadContext(reader, part));
                }
                break;
            }
            return result;
        }

        private static void writePackagePart(Package package, IOfficeXmlSerializable properties, Uri uri, string relationshipType,
                                             string contentType, string namespaceUri)
        {
            if (package.PartExists(uri))
            {
                package.DeletePart(uri);
            }
            foreach (PackageRelationship relationship in package.GetRelationshipsByType(relationshipType))
            {
                package.DeleteRelationship(relationship.Id);
            }
            PackagePart part = package.CreatePart(uri, contentType, CompressionOption.Maximum);
            package.CreateRelationship(uri, TargetMode.Internal, relationshipType);
            using (Stream stream = part.GetStream())
            using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                writer.WriteStartDocument(true);
                properties.WriteXml(new WriteContext(null, namespaceUri, writer, part));
                writer.WriteEndDocument();
            }
        }
    }
}
