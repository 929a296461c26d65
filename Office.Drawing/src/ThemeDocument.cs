/*
 * Loads and saves a package whose main part holds a set of themes. Reading follows the
 * package-level officeDocument relationship to the main part, parses it into a ThemeManager and
 * copies its themes into the Themes list. Writing creates that relationship and part and
 * serializes a ThemeManager given the Themes list. Open opens a file read-only and reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Office.Core;
using System.IO.Packaging;
using System.IO;
using System.Xml;
using Office.Core.Serialization;
using Office.Drawing.Serialization;
using System.ComponentModel;

namespace Office.Drawing
{
    public class ThemeDocument : OfficeDocument
    {
        #region Consts
        private const string documentRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        #endregion

        #region Public Interface
        /// <summary>
        /// A list of all themes the document contains
        /// </summary>
        public List<Theme> Themes
        {
            get { return _themes; }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Opens the specific theme document from disk
        /// </summary>
        /// <param name="fileName">File Name</param>
        /// <returns></returns>
        public static ThemeDocument Open(String fileName)
        {
            ThemeDocument td = new ThemeDocument();
            // The package is closed when this block ends; by then the themes have already been
            // copied into the list.
            using (Package package = Package.Open(fileName, FileMode.Open, FileAccess.Read))
            {
                td.ReadPackage(package);
            }
            return td;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// The default name of the Theme part
        /// </summary>
        protected override string DefaultName
        {
            get { return "Theme"; }
        }
        /// <summary>
        /// Reads the package
        /// </summary>
        /// <param name="package"></param>
        /// <param name="opContext"></param>
        public override void ReadPackage(Package package, BackgroundWorker opContext)
        {
            PackageRelationship relDocument = null;
            // If several relationships match, the last one wins; if none matches, a
            // NotSupportedException is thrown.
            foreach (var rel in package.GetRelationships())
            {
                if (rel.RelationshipType == documentRelationship)
                    relDocument = rel;
            }
            if (relDocument == null)
                throw new NotSupportedException();
            var part = package.GetPart(PackUriHelper.ResolvePartUri(relDocument.SourceUri, relDocument.TargetUri));
            using (var stream = part.GetStream())
            {
                ThemeManager setThemes;

                // With XmlResolver set to null, the reader does not fetch external resources that
                // the XML refers to.
                using (var reader = new XmlTextReader(stream) { XmlResolver = null })
                {
                    var cContext = new ReadContext(reader, part);
                    setThemes = cContext.ReadElement<ThemeManager>();
                }

                // Clearing and refilling keeps the same list instance, so callers holding Themes
                // see the new contents.
                Themes.Clear();
                foreach (var t in setThemes.Themes)
                    Themes.Add(t);
            }
        }
        /// <summary>
        /// Writes the package
        /// </summary>
        /// <param name="package"></param>
        public override void WritePackage(Package package)
        {
            var muThemes = new Uri("/themeManager.xml", UriKind.Relative);
            var rel = package.CreateRelationship(muThemes, TargetMode.Internal, documentRelationship);
            // Resolving the relative target against the package root gives the part name
            // "/themeManager.xml".
            var uThemes = PackUriHelper.ResolvePartUri(rel.SourceUri, rel.TargetUri);
            var part = package.CreatePart(uThemes, "application/vnd.openxmlformats-officedocument.theme+xml", CompressionOption.Maximum);

            ThemeManager m = new ThemeManager();
            m.Themes = this.Themes;
            using (Stream stream = part.GetStream())
            {
                // The writer is disposed inside the stream's block, so its buffered output is
                // flushed before the part stream closes.
                using (XmlWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    WriteContext cContext = new WriteContext(DrawingConstants.DrawingNamespace, writer, part);
                    cContext.WriteElement(m);
                }
            }
        }
        #endregion

        #region Fields
        private readonly List<Theme> _themes = new List<Theme>();
        #endregion
    }
}
