using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using Office.Core;
using Office.Core.Serialization;
using System.ComponentModel;

namespace Office.Spreadsheet {
    /// <summary>
    /// Represents print settings for a chart sheet or worksheet.
    /// </summary>
    public class PageSetup : IOfficeXmlSerializable, INotifyPropertyChanged {
        /// <summary>
        /// These initial values equal the defaults used by ReadXml and WriteXml, so a fresh
        /// instance writes none of these attributes unless they are changed.
        /// </summary>
        private int _copies = 1;
        private int _firstPageNumber = 1;
        private int _fitToHeight = 1;
        private int _fitToWidth = 1;
        private int _horizontalDpi = 600;
        private PaperSize _paperSize = PaperSize.Letter;
        private int _scale = 100;
        private bool _usePrinterDefault = true;
        private int _verticalDpi = 600;

        /// <summary>
        /// These start at their type defaults; ReadXml sets each one explicitly from the file.
        /// </summary>
        private bool _blackAndWhite;
        private CellComments _cellComments;
        private bool _draft;
        private PrintError _errors;
        private Orientation _orientation;
        private PageOrder _pageOrder;
        private bool _useFirstPageNumber;
        /// <summary>
        /// Opaque printer data from the related binary part. It is never interpreted here, only
        /// carried from ReadXml to WriteXml. It stays null when the loaded element had no
        /// relationship id.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Gets or sets the page number to use when printing the first page of the worksheet.
        /// </summary>
        /// <value>
        /// The page number to use when printing the first page of the worksheet.
        /// Must be non-negative.
        /// </value>
        public int FirstPageNumber {
            get { return _firstPageNumber; }
            set {
                // Validation runs before the assignment, so a negative value throws with the old
                // page number kept and no change reported.
                checkPositiveValue(value);
                _firstPageNumber = value;
                notifyPropertyChanged("FirstPageNumber");
            }
        }

        /// <summary>
        /// Gets or sets the number of pages wide to fit a printed worksheet.
        /// </summary>
        /// <value>
        /// The number of pages wide to fit a printed worksheet. Must be non-negative.
        /// </value>
        public int FitToWidth {
            get { return _fitToWidth; }
            set {
                checkPositiveValue(value);
                _fitToWidth = value;
                notifyPropertyChanged("FitToWidth");
            }
        }

        /// <summary>
        /// Gets or sets the number of pages high to fit a printed worksheet.
        /// </summary>
        /// <value>
        /// The number of pages high to fit a printed worksheet. Must be non-negative.
        /// </value>
        public int FitToHeight {
            get { return _fitToHeight; }
            set {
                checkPositiveValue(value);
                _fitToHeight = value;
                notifyPropertyChanged("FitToHeight");
            }
        }

        /// <summary>
        /// Gets or sets the order in which pages are numbered when printing a worksheet.
        /// </summary>
        /// <value>
        /// The order in which pages are numbered when printing a worksheet.
        /// </value>
        public PageOrder PageOrder {
            get { return _pageOrder; }
            set {
                _pageOrder = value;
                notifyPropertyChanged("PageOrder");
            }
        }

        /// <summary>
        /// Gets or sets the orientation of page.
        /// </summary>
        /// <value>
        /// Portrait or landscape.
        /// </value>
        public Orientation Orientation {
            get { return _orientation; }
            set {
                _orientation = value;
                notifyPropertyChanged("Orientation");
            }
        }

        /// <summary>
        /// Gets or sets whether to use the printer's default settings.
        /// </summary>
        /// <value>
        /// Whether to use the printer's default settings.
        /// </value>
        public bool UsePrinterDefault {
            get { return _usePrinterDefault; }
            set {
                _usePrinterDefault = value;
                notifyPropertyChanged("UsePrinterDefault");
            }
        }

        /// <summary>
        /// Gets or sets whether to print without fill formatting.
        /// </summary>
        /// <value>
        /// Whether to print without fill formatting.
        /// </value>
        public bool BlackAndWhite {
            get { return _blackAndWhite; }
            set {
                _blackAndWhite = value;
                notifyPropertyChanged("BlackAndWhite");
            }
        }

        /// <summary>
        /// Gets or sets the percent to scale printed worksheet.
        /// </summary>
        /// <value>
        /// The percent to scale printed worksheet. Must be in the range [10, 400].
        /// </value>
        public int Scale {
            get { return _scale; }
            set {
                // Both ends are inclusive: 10 and 400 are accepted, while 9 or 401 throw before
                // the field changes.
                if (value < 10 || value > 400) {
                    throw new ArgumentException("value");
                }
                _scale = value;
                notifyPropertyChanged("Scale");
            }
        }

        /// <summary>
        /// Gets or sets the horizontal print quality.
        /// </summary>
        /// <value>
        /// The horizontal print quality. Must be non-negative.
        /// </value>
        public int HorizontalDpi {
            get { return _horizontalDpi; }
            set {
                checkPositiveValue(value);
                _horizontalDpi = value;
                notifyPropertyChanged("HorizontalDpi");
            }
        }

        /// <summary>
        /// Gets or sets whether to print in draft quality.
        /// </summary>
        /// <value>
        /// Whether to print in draft quality.
        /// </value>
        public bool Draft {
            get { return _draft; }
            set {
                _draft = value;
                notifyPropertyChanged("Draft");
            }
        }

        /// <summary>
        /// Gets or sets how to print cell comments.
        /// </summary>
        /// <value>
        /// How to print cell comments. The default is <see cref="CellComments.None"/>.
        /// </value>
        public CellComments CellComments {
            get { return _cellComments; }
            set {
                _cellComments = value;
                notifyPropertyChanged("CellComments");
            }
        }

        /// <summary>
        /// Gets or sets whether the default page numbers of printed pages are overridden.
        /// </summary>
        /// <value>
        /// Whether the default page numbers of printed pages are overridden.
        /// </value>
        public bool UseFirstPageNumber {
            get { return _useFirstPageNumber; }
            set {
                _useFirstPageNumber = value;
                notifyPropertyChanged("UseFirstPageNumber");
            }
        }

        /// <summary>
        /// Gets or sets how to print error values.
        /// </summary>
        /// <value>
        /// How to print error values. The default is <see cref="PrintError.Displayed"/>.
        /// </value>
        public PrintError Errors {
            get { return _errors; }
            set {
                _errors = value;
                notifyPropertyChanged("Errors");
            }
        }

        /// <summary>
        /// Gets or sets the vertical print quality.
        /// </summary>
        /// <value>
        /// The vertical print quality. Must be non-negative.
        /// </value>
        public int VerticalDpi {
            get { return _verticalDpi; }
            set {
                checkPositiveValue(value);
                _verticalDpi = value;
                notifyPropertyChanged("VerticalDpi");
            }
        }

        /// <summary>
        /// Gets or sets the number of copies to print.
        /// </summary>
        /// <value>
        /// The number of copies to print. Must be non-negative.
        /// </value>
        public int Copies {
            get { return _copies; }
            set {
                checkPositiveValue(value);
                _copies = value;
                notifyPropertyChanged("Copies");
            }
        }

        /// <summary>
        /// Gets or sets the paper size.
        /// </summary>
        /// <value>
        /// The paper size.
        /// </value>
        public PaperSize PaperSize {
            get { return _paperSize; }
            set {
                _paperSize = value;
                notifyPropertyChanged("PaperSize");
            }
        }

        /// <summary>
        /// Fields are assigned directly, so no PropertyChanged is raised while loading. Every
        /// attribute the element omits falls back to the default passed here.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context) {
            using(ReadContext pageSetupContext = context.Read("pageSetup")) {
                string docId = pageSetupContext.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
                // A relationship id means the printer data sits in a separate related part, so it
                // is loaded in full before the attributes are read.
                if (docId != null) {
                    using(Stream stream = pageSetupContext.OpenRelatedStream(docId)) {
                        // The buffer is sized from the stream's total length, so the related
                        // stream must report a length.
                        data = new byte[stream.Length];
                        StreamUtilities.ReadFully(stream, data);
                    }
                }
                _paperSize = (PaperSize) pageSetupContext.GetOptionalInteger("paperSize", 1);
                _firstPageNumber = pageSetupContext.GetOptionalUIntegerAsInteger("firstPageNumber", 1);
                _fitToWidth = pageSetupContext.GetOptionalInteger("fitToWidth", 1);
                _fitToHeight = pageSetupContext.GetOptionalInteger("fitToHeight", 1);
                _pageOrder = pageSetupContext.GetOptionalEnum<PageOrder>("pageOrder", PageOrder.DownThenOver);
                _orientation = pageSetupContext.GetOptionalEnum<Orientation>("orientation", Orientation.Portrait);
                _usePrinterDefault = pageSetupContext.GetOptionalBoolean("usePrinterDefault", true);
                _blackAndWhite = pageSetupContext.GetOptionalBoolean("blackAndWhite", false);
                _scale = pageSetupContext.GetOptionalInteger("scale", 100);
                // Clamping to zero keeps a loaded value inside the non-negative range that the
                // HorizontalDpi setter enforces. The same applies to verticalDpi below.
                _horizontalDpi = Math.Max(pageSetupContext.GetOptionalUIntegerAsInteger("horizontalDpi", 600), 0);
                _draft = pageSetupContext.GetOptionalBoolean("draft", false);
                _cellComments = pageSetupContext.GetOptionalEnum<CellComments>("cellComments", CellComments.None);
                _useFirstPageNumber = pageSetupContext.GetOptionalBoolean("useFirstPageNumber", false);
                _errors = pageSetupContext.GetOptionalEnum<PrintError>("errors", PrintError.Displayed);
                _verticalDpi = Math.Max(pageSetupContext.GetOptionalUIntegerAsInteger("verticalDpi", 600), 0);
                _copies = pageSetupContext.GetOptionalInteger("copies", 1);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context) {
            using (WriteContext pageSetupsContext = context.Write("pageSetup")) {
                // The binary part is written only when printer data was loaded. The returned
                // relationship id is stored on the element so that ReadXml can find the part
                // again.
                if (data != null) {
                    string relationship;
                    using (Stream stream = pageSetupsContext.CreateRelatedStream("printerSetting{0}.bin", SpreadsheetConstants.PrinterSettingsContentType, SpreadsheetConstants.PrinterSettings, out relationship)) {
                        stream.Write(data, 0, data.Length);
                        pageSetupsContext.SetString(OfficeConstants.RelationshipNamespace + "id", relationship);
                    }
                }
                // Each default here must match the one ReadXml uses for the same attribute.
                // Otherwise an attribute left out on write would read back as a different value.
                pageSetupsContext.SetOptionalInteger("paperSize", (int)_paperSize, 1);
                pageSetupsContext.SetOptionalUIntegerAsInteger("firstPageNumber", _firstPageNumber, 1);
                pageSetupsContext.SetOptionalInteger("fitToWidth", _fitToWidth, 1);
                pageSetupsContext.SetOptionalInteger("fitToHeight", _fitToHeight, 1);

                pageSetupsContext.SetOptionalEnum<PageOrder>("pageOrder", _pageOrder, PageOrder.DownThenOver);
                pageSetupsContext.SetOptionalEnum<Core.Orientation>("orientation", _orientation, Core.Orientation.Portrait);
                pageSetupsContext.SetOptionalBoolean("usePrinterDefault", _usePrinterDefault, true);
                pageSetupsContext.SetOptionalBoolean("blackAndWhite", _blackAndWhite, false);
                pageSetupsContext.SetOptionalInteger("scale", _scale, 100);
                pageSetupsContext.SetOptionalInteger("horizontalDpi", _horizontalDpi, 600);
                pageSetupsContext.SetOptionalBoolean("draft", _draft, false);
                pageSetupsContext.SetOptionalEnum<CellComments>("cellComments", _cellComments, CellComments.None);
                pageSetupsContext.SetOptionalBoolean("useFirstPageNumber", _useFirstPageNumber, false);
                pageSetupsContext.SetOptionalEnum<PrintError>("errors", _errors, PrintError.Displayed);
                pageSetupsContext.SetOptionalInteger("verticalDpi", _verticalDpi, 600);
                pageSetupsContext.SetOptionalInteger("copies", _copies, 1);
            }
        }

        /// <summary>
        /// Zero passes; only negative values throw. Setters call this before assigning, so a
        /// rejected value leaves the field and its listeners untouched.
        /// </summary>
        private static void checkPositiveValue(int value) {
            if (value < 0) {
                throw new ArgumentException("value");
            }
        }

        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Occurs when the value of a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler newHandler;
                // This is a lock-free update. If another thread replaced the handler list between
                // the read and the exchange, CompareExchange returns that newer list and the loop
                // retries on it, so concurrent subscriptions are not lost.
                do {
                    newHandler = handler;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, newHandler);
                } while (handler != newHandler);
            }
            remove {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler newHandler;
                // The same retry loop as in add, so a removal racing with an add or another
                // removal still takes effect.
                do {
                    newHandler = handler;
                    PropertyChangedEventHandler removed = (PropertyChangedEventHandler)Delegate.Remove(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, removed, newHandler);
                } while (handler != newHandler);
            }
        }

        /// <summary>
        /// Setters call this after storing the field, so handlers read the new value. It is raised
        /// on every set, even when the value did not change.
        /// </summary>
        private void notifyPropertyChanged(string propertyName) {
            if (_propertyChanged != null) {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
