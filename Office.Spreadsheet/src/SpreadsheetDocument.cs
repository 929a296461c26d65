namespace Office.Spreadsheet {
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.IO;
    using System.IO.Packaging;
    using System.Text;
    using System.ComponentModel;

    using Office.Core;
    using Office.Core.Serialization;
    using Office.Spreadsheet.AnalysisToolPak;
    using Office.Spreadsheet.StandardAddIn;
    using Office.Spreadsheet.Extensibility;


    /// <summary>
    ///     A spreadsheet document
    /// </summary>
    /// <remarks>
    ///     <para>
    ///     A <see cref="SpreadsheetDocument"/> should be serialized as a package, following the OPC standard.
    ///     </para>
    /// </remarks>
    public class SpreadsheetDocument : OfficeDocument {

#region Fields

        ///<summary>
        ///     The content type of spreadsheets
        ///</summary>
        private const string documentContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        ///<summary>
        ///     The relationship of spreadsheets
        ///</summary>
        internal const string documentRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        internal string _defaultName = null;

        /// <summary>
        /// Dirty
        /// </summary>
        private bool _isDirty = false;

        ///<summary>
        ///     The main <see cref="Workbook"/> of the document
        ///</summary>
        private Workbook _workbook = null;
        /// <summary>
        /// Spreadsheet Context (AddIn List, etc)
        /// </summary>
        private SpreadsheetContext _context;

#endregion


#region Private Functions

        private readonly Guid guid = Guid.NewGuid();

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadsheetDocument"/> class
        /// </summary>
        public SpreadsheetDocument(SpreadsheetContext spreadsheetContext) {
            if (spreadsheetContext == null) throw new ArgumentNullException("spreadsheetContext");
            this.Context = spreadsheetContext;
		}

        /// <summary>
        ///     Unique id
        /// </summary>
        public Guid Guid {
            get { return this.guid; }
        }

        /// <summary>
        /// Gets a value indicating whether the document changed and need to be saved.
        /// </summary>
        /// <value>
        ///     true if the document is dirty,
        ///     false if no changes were sent to the document since the last save.
        /// </value>
        public bool IsDirty {
            get { return _isDirty; }
            internal set { _isDirty = value; }
        }
        protected override string DefaultName {
            get {
                if (this._defaultName != null) return this._defaultName;
                else return StringTable.Book;
            }
        }

        /// <summary>
        ///     Gets the context.
        /// </summary>
        public SpreadsheetContext Context {
            get { return this._context; }
            private set { this._context = value; }
        }

        /// <summary>
        /// Gets or sets the main <see cref="Workbook"/> of the document.
        /// </summary>
		/// <remarks>
        ///     <para>
        ///     If no <see cref="Workbook"/> exists in the document, a <see cref="Workbook"/> will be created.
        ///     </para>
        /// </remarks>
        public Workbook Workbook {
            get {
                if (this._workbook == null) this._workbook = Workbook.Create(this);
                return this._workbook;
            }
            set { this._workbook = value; }
        }

#endregion

#region Public Functions

        /// <summary>
        ///     Opens a spreadsheet document from a stream
        /// </summary>
        public static SpreadsheetDocument Open(Stream stream) {
            // The package is disposed when this returns, so the whole document has to be read into
            // memory here; nothing keeps a reference to the package or the stream.
            using (Package package = Package.Open(stream)) return Open(package);
        }

        /// <summary>
        ///     Opens a spreadsheet document from a stream
        /// </summary>
        public static SpreadsheetDocument Open(Stream stream, SpreadsheetContext spreadsheetContext) {
            // The package is only open for the duration of the read, so all state is copied into
            // the document before the using block closes it.
            using (Package package = Package.Open(stream)) return Open(package, spreadsheetContext);
        }

        /// <summary>
        ///     Opens a spreadsheet document from a file
        /// </summary>
        public static SpreadsheetDocument Open(string path) {
            // Checked here so a missing file raises FileNotFoundException with the path instead of
            // a packaging error; the overload called repeats the check.
            if (!File.Exists(path)) throw new FileNotFoundException(path);

            return Open(path, SpreadsheetContext.Default);
        }

        /// <summary>
        ///     Opens a spreadsheet document from a file
        /// </summary>
        public static SpreadsheetDocument Open(string path, SpreadsheetContext spreadsheetContext) {
            // A null context is rejected before any file access, so a bad argument fails fast even
            // when the path is also missing.
            if (spreadsheetContext == null) throw new ArgumentNullException("spreadsheetContext");

            if (!File.Exists(path)) throw new FileNotFoundException(path);

            return Open(path, spreadsheetContext, null);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a file.
        ///</summary>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        internal static SpreadsheetDocument Open(string path, SpreadsheetContext spreadsheetContext, BackgroundWorker opContext) {
            if (!File.Exists(path))
                throw new FileNotFoundException(path);

            // The attributes are read once, so a file made read-only after this call is still
            // opened with the mode chosen here.
            FileAttributes attributes = File.GetAttributes(path);

            // A read-only file has to be opened with FileAccess.Read; the default Package.Open
            // asks for read and write access and would fail on such a file.
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                using (Package package = Package.Open(path, FileMode.Open, FileAccess.Read))
                    return Open(package, path, spreadsheetContext, opContext);
            } else {
                // With no mode or access given, Package.Open opens an existing file for reading
                // and writing.
                using (Package package = Package.Open(path))
                    return Open(package, path, spreadsheetContext, opContext);
            }
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a stream using a <see cref="FileMode"/>.
        ///</summary>
        ///<param name="stream">
        ///     The stream holding the package.
        ///</param>
        ///<param name="packageMode">
        ///     The <see cref="FileMode"/> used to open the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(Stream stream, FileMode packageMode) {
            using (Package package = Package.Open(stream, packageMode))
                return Open(package);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a file using a <see cref="FileMode"/>.
        ///</summary>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<param name="packageMode">
        ///     The <see cref="FileMode"/> used to open the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(string path, FileMode packageMode) {
            if (!File.Exists(path))
                throw new FileNotFoundException(path);

            // FileMode.Open is the only mode that fits the File.Exists check above; the path is
            // stored as the document's FileName.
            using (Package package = Package.Open(path, packageMode))
                return Open(package, path);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a stream using a <see cref="FileMode"/>
        ///     and <see cref="FileAccess"/>.
        ///</summary>
        ///<param name="stream">
        ///     The stream holding the package.
        ///</param>
        ///<param name="packageMode">
        ///     The <see cref="FileMode"/> used to open the package.
        ///</param>
        ///<param name="packageAccess">
        ///     The <see cref="FileAccess"/> used to open the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(Stream stream, FileMode packageMode, FileAccess packageAccess) {
            using (Package package = Package.Open(stream, packageMode, packageAccess))
                return Open(package);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a file using a <see cref="FileMode"/>
        ///     and <see cref="FileAccess"/>.
        ///</summary>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<param name="packageMode">
        ///     The <see cref="FileMode"/> used to open the package.
        ///</param>
        ///<param name="packageAccess">
        ///     The <see cref="FileAccess"/> used to open the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(string path, FileMode packageMode, FileAccess packageAccess) {
            if (!File.Exists(path))
                throw new FileNotFoundException(path);

            using (Package package = Package.Open(path, packageMode, packageAccess))
                return Open(package, path);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a file using a <see cref="FileMode"/>,
        ///     <see cref="FileAccess"/> and <see cref="FileShare"/>.
        ///</summary>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<param name="packageMode">
        ///     The <see cref="FileMode"/> used to open the package.
        ///</param>
        ///<param name="packageAccess">
        ///     The <see cref="FileAccess"/> used to open the package.
        ///</param>
        ///<param name="packageShare">
        ///     The <see cref="FileShare"/> used to open the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(string path, FileMode packageMode, FileAccess packageAccess, FileShare packageShare) {
            // This overload skips the File.Exists check, so modes that create a file, such as
            // Create or OpenOrCreate, work through it.
            using (Package package = Package.Open(path, packageMode, packageAccess, packageShare))
                return Open(package, path);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a <see cref="Package"/>.
        ///</summary>
        ///<param name="package">
        ///     The package holding the document.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(Package package) {
            // Goes through the overload that rejects a null context, and leaves FileName unset
            // because the package has no path.
            return Open(package, SpreadsheetContext.Default);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a <see cref="Package"/>.
        ///</summary>
        ///<param name="package">
        ///     The package holding the document.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(Package package, SpreadsheetContext spreadsheetContext) {
            if (spreadsheetContext == null) throw new ArgumentNullException("spreadsheetContext");

            SpreadsheetDocument spreadsheetDocument = new SpreadsheetDocument(spreadsheetContext);

            spreadsheetDocument.ReadPackage(package);

            return spreadsheetDocument;
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a <see cref="Package"/>.
        ///</summary>
        ///<param name="package">
        ///     The package holding the document.
        ///</param>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(Package package, string path) {
            return Open(package, path, SpreadsheetContext.Default);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a <see cref="Package"/>.
        ///</summary>
        ///<param name="package">
        ///     The package holding the document.
        ///</param>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        internal static SpreadsheetDocument Open(Package package, string path, BackgroundWorker opContext) {
            return Open(package, path, SpreadsheetContext.Default, opContext);
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a <see cref="Package"/>.
        ///</summary>
        ///<param name="package">
        ///     The package holding the document.
        ///</param>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Open(Package package, string path, SpreadsheetContext spreadsheetContext) {
            if (spreadsheetContext == null) throw new ArgumentNullException("spreadsheetContext");

            SpreadsheetDocument spreadsheetDocument = new SpreadsheetDocument(spreadsheetContext);
            // FileName is set before ReadPackage so that code running during the read can see the
            // path.
            spreadsheetDocument.FileName = path;

            spreadsheetDocument.ReadPackage(package);

            return spreadsheetDocument;
        }

        ///<summary>
        ///     Opens a <see cref="SpreadsheetDocument"/> from a <see cref="Package"/>.
        ///</summary>
        ///<param name="package">
        ///     The package holding the document.
        ///</param>
        ///<param name="path">
        ///     The path of the file holding the package.
        ///</param>
        ///<returns>
        ///     The opened spreadsheet document.
        ///</returns>
        internal static SpreadsheetDocument Open(Package package, string path, SpreadsheetContext spreadsheetContext, BackgroundWorker opContext) {
            // No null check on the context here, unlike the public overloads; callers pass either
            // a context already checked or SpreadsheetContext.Default.
            SpreadsheetDocument spreadsheetDocument = new SpreadsheetDocument(spreadsheetContext);
            spreadsheetDocument.FileName = path;

            spreadsheetDocument.ReadPackage(package, opContext);

            return spreadsheetDocument;
        }

        public override void ReadPackage(Package package, BackgroundWorker opContext) {
            // Core and extended properties are read before the workbook part, so they are in place
            // whatever happens while the workbook is read.
            this.ReadCoreProperties(package);
            this.ReadExtendedProperties(package);

            PackageRelationship rootRelationship = null;

            // The whole loop runs without an early exit, so if several relationships have the
            // officeDocument type, the last one wins.
            foreach (PackageRelationship relationship in package.GetRelationships()) {
                if (relationship.RelationshipType == documentRelationship) {
                    rootRelationship = relationship;
                }
            }

            // The target URI is resolved against the relationship's source URI, so a relative
            // target such as xl/workbook.xml becomes an absolute part URI.
            PackagePart rootPart = package.GetPart(PackUriHelper.ResolvePartUri(rootRelationship.SourceUri, rootRelationship.TargetUri));

            // A fresh Workbook replaces any existing one; the lazy Workbook getter is bypassed so
            // that no default sheets are created before reading.
            this.Workbook = new Workbook(this);

            using (Stream stream = rootPart.GetStream()) {
                // Setting XmlResolver to null stops the reader from resolving external entities or
                // DTDs referenced by the part.
                using (XmlReader xr = new XmlTextReader(stream) { XmlResolver = null }) {
                    // Undo is turned off while reading so that the values loaded from the file do
                    // not go onto the undo stack as user edits.
                    this.Workbook.UndoEnabled = false;

                    ReadContext context = new ReadContext(xr, rootPart, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                    this.Workbook.AddToReadContext(context);
                    // The BackgroundWorker is passed through the read context, so readers further
                    // down can report progress or check for cancellation; it may be null.
                    context.AddData<BackgroundWorker>(opContext);
                    this.Workbook.ReadXml(context);

                    // Undo is only turned back on when ReadXml returns normally; if it throws, the
                    // workbook stays with undo disabled.
                    this.Workbook.UndoEnabled = true;
                }
            }

            // Setters called while reading may have marked the document dirty, so a freshly opened
            // document is reset to clean.
            this._isDirty = false;
        }

        public override void WritePackage(Package package) {
            this.WriteCoreProperties(package);
            this.WriteExtendedProperties(package);

            // The workbook part always goes to /xl/workbook.xml, whatever part name the package
            // was opened from.
            Uri rootPartUri = new Uri("/xl/workbook.xml", UriKind.Relative);
            // The relationship is created at package level so that a reader finds the workbook
            // through the officeDocument relationship type, as ReadPackage does.
            PackageRelationship relationship = package.CreateRelationship(rootPartUri, TargetMode.Internal, documentRelationship);
            Uri partUri = PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
            // CreatePart throws if the part already exists, so this expects a package with no
            // workbook part yet.
            PackagePart rootPart = package.CreatePart(partUri, documentContentType, CompressionOption.Maximum);

            using (Stream stream = rootPart.GetStream()) {
                using (XmlWriter xw = new XmlTextWriter(stream, Encoding.UTF8)) {
                    WriteContext context = new WriteContext(SpreadsheetConstants.Spreadsheet, xw, rootPart);
                    // The Workbook is stored in the write context so that nested elements can get
                    // at the workbook while they are written.
                    context.SetData(typeof(Workbook), this.Workbook);
                    context.WriteElement(this.Workbook);
                }
            }
            // Only reached if writing succeeds; an exception leaves the dirty flag as it was.
            this.SetNotDirty();
        }

        /// <summary>
        /// Only ever goes from clean to dirty; SetNotDirty is the only way back.
        /// </summary>
        internal void SetDirty() {
            if (!this._isDirty)
                this._isDirty = true;
        }

        /// <summary>
        ///     Reset the dirty state without saving.
        /// </summary>
        internal void SetNotDirty() {
            this._isDirty = false;
        }

        ///<summary>
        ///     Creates a <see cref="SpreadsheetDocument"/>.
        ///</summary>
        ///<returns>
        ///     The created spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Create() {
            return Create(SpreadsheetContext.Default);
        }

        ///<summary>
        ///     Creates a <see cref="SpreadsheetDocument"/>.
        ///</summary>
        ///<returns>
        ///     The created spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Create(SpreadsheetContext spreadsheetContext) {
            if (spreadsheetContext == null) throw new ArgumentNullException("spreadsheetContext");

            SpreadsheetDocument spreadsheetDocument = new SpreadsheetDocument(spreadsheetContext);
            // The workbook is created from the document, so Workbook.Create can use the document's
            // context, which the constructor has already set; assigning Context again has no
            // effect.
            spreadsheetDocument.Workbook = Workbook.Create(spreadsheetDocument);
            spreadsheetDocument.Context = spreadsheetContext;
            return spreadsheetDocument;
        }

        internal static SpreadsheetDocument CreateEmpty(SpreadsheetContext spreadsheetContext) {
            SpreadsheetDocument spreadsheetDocument = new SpreadsheetDocument(spreadsheetContext);
            // CreateEmpty gives a workbook without the default content that Create adds.
            spreadsheetDocument.Workbook = Workbook.CreateEmpty(spreadsheetDocument);
            spreadsheetDocument.Context = spreadsheetContext;
            return spreadsheetDocument;
        }

        ///<summary>
        ///     Creates a <see cref="SpreadsheetDocument"/>.
        ///</summary>
        ///<param name="fileName">
        ///     The path of the file holding the package.
        ///</param>
        ///<returns>
        ///     The created spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Create(string fileName) {
            return Create(fileName, SpreadsheetContext.Default);
        }
        ///<summary>
        ///     Creates a <see cref="SpreadsheetDocument"/>.
        ///</summary>
        ///<param name="fileName">
        ///     The path of the file holding the package.
        ///</param>
        ///<returns>
        ///     The created spreadsheet document.
        ///</returns>
        public static SpreadsheetDocument Create(string fileName, SpreadsheetContext spreadsheetContext) {
            if (spreadsheetContext == null) throw new ArgumentNullException("spreadsheetContext");

            SpreadsheetDocument spreadsheetDocument = new SpreadsheetDocument(spreadsheetContext);
            spreadsheetDocument.Workbook = Workbook.Create(spreadsheetDocument);
            // FileName is only recorded here; nothing is written to disk until the document is
            // saved.
            spreadsheetDocument.FileName = fileName;
            spreadsheetDocument.Context = spreadsheetContext;
            return spreadsheetDocument;
        }

        internal static SpreadsheetDocument OpenEmpty(string fileName, SpreadsheetContext spreadsheetContext) {
            if (spreadsheetContext == null) throw new ArgumentNullException("spreadsheetContext");

            // No workbook is assigned, so the lazy Workbook getter will create a default one on
            // first access unless a caller sets it first.
            SpreadsheetDocument doc = new SpreadsheetDocument(spreadsheetContext);
            doc.FileName = fileName;
            return doc;
        }

#endregion
    }
}
