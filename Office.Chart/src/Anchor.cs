/*
 * Three plain value holders, each of which copies its fields to and from XML through the
 * ReadContext and WriteContext types of the core serialization layer. AnchorMarker writes its X
 * and Y as child elements under an element whose name the caller supplies. PageSetup and
 * PageMargins each use a fixed element name and keep their values as attributes of it. In every
 * class the write method emits values in the same order the read method consumes them. No state is
 * shared between the classes.
 */
using System.Globalization;
using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// A pair of doubles serialized under an element name chosen by the caller, so the same type
    /// can be stored under different tags by whatever owns it.
    /// </summary>
    internal class AnchorMarker :IOfficeXmlSerializableAs
    {
        private double _x;
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }
        private double _y;
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }
        /// <summary>
        /// Opens the named element and reads its x child and then its y child, in that order;
        /// double.Parse throws FormatException when the text is not a number, and the invariant
        /// culture means "1.5" parses as one and a half on every machine, even where the local
        /// decimal separator is a comma.
        /// </summary>
        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext waContext = context.Read(name))
            {
                using (ReadContext tc = waContext.Read("x"))
                    this.X = double.Parse(tc.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                using (ReadContext tc = waContext.Read("y"))
                    this.Y = double.Parse(tc.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Mirrors the read, x before y, each formatted with the invariant culture so a value such
        /// as 2.75 is written as "2.75" rather than "2,75", which keeps the output readable by
        /// ReadXmlAs whatever the locale of the writing machine.
        /// </summary>
        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext waContext = context.Write(name))
            {
                using (WriteContext tc = waContext.Write("x"))
                    tc.WriteString(this.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                using (WriteContext tc = waContext.Write("y"))
                    tc.WriteString(this.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// Print settings for a chart, stored as attributes of a single pageSetup element.
    /// </summary>
    public class PageSetup :IOfficeXmlSerializable
    {
        #region members
        private int _copies;
        /// <summary>
        /// Both dpi fields start at 600, the same value that ReadXml and WriteXml pass as the
        /// default for them.
        /// </summary>
        private int _horizontalDpi = 600;
        private int _verticalDpi = 600;
        private int _paperSize = 1;
        private bool _useFirstPageNumber;
        private bool _draft;
        private bool _blackAndWhite;
        private int _firstPageNumber;
        private PageSetupOrientation _orientation;
        #endregion

        #region properties
        /// <summary>
        /// The number of copies to print
        /// </summary>
        public int Copies
        {
            get { return _copies; }
            set { _copies = value; }
        }
        /// <summary>
        /// The vertical print dpi
        /// </summary>
        public int VerticalDpi
        {
            get { return _verticalDpi; }
            set { _verticalDpi = value; }
        }
        /// <summary>
        /// The horizontal print dpi
        /// </summary>
        public int HorizontalDpi
        {
            get { return _horizontalDpi; }
            set { _horizontalDpi = value; }
        }

        /// <summary>
        /// If the number begins at the first page number
        /// </summary>
        public bool UseFirstPageNumber
        {
            get { return _useFirstPageNumber; }
            set { _useFirstPageNumber = value; }
        }
        /// <summary>
        /// If the print is a draft
        /// </summary>
        public bool Draft
        {
            get { return _draft; }
            set { _draft = value; }
        }
        /// <summary>
        /// If the paint should be printed in black and white
        /// </summary>
        public bool BlackAndWhite
        {
            get { return _blackAndWhite; }
            set { _blackAndWhite = value; }
        }
        /// <summary>
        /// Paper size as a plain integer code; the class checks no range on it.
        /// </summary>
        public int PaperSize
        {
            get { return _paperSize; }
            set { _paperSize = value; }
        }
        /// <summary>
        /// The page number on the first page to print
        /// </summary>
        public int FirstPageNumber
        {
            get { return _firstPageNumber; }
            set { this._firstPageNumber = value; }
        }
        /// <summary>
        /// The oreientation on the page to print the chart
        /// </summary>
        public PageSetupOrientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }
        #endregion

        /// <summary>
        /// Each attribute is read through an optional getter given a fallback value: 1 for
        /// paperSize, firstPageNumber and copies, 600 for both dpi values, false for the three
        /// flags and Default for orientation. These are the same defaults WriteXml passes, so the
        /// two methods agree on every attribute.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext tc = context.Read("pageSetup"))
            {
                this.PaperSize = tc.GetOptionalInteger("paperSize", 1);
                this.FirstPageNumber = tc.GetOptionalInteger("firstPageNumber", 1);
                this.Orientation = tc.GetOptionalEnum<PageSetupOrientation>("orientation", PageSetupOrientation.Default);
                this.BlackAndWhite = tc.GetOptionalBoolean("blackAndWhite", false);
                this.Draft = tc.GetOptionalBoolean("draft", false);
                this.UseFirstPageNumber = tc.GetOptionalBoolean("useFirstPageNumber", false);
                this.HorizontalDpi = tc.GetOptionalInteger("horizontalDpi", 600);
                this.VerticalDpi = tc.GetOptionalInteger("verticalDpi", 600);
                this.Copies = tc.GetOptionalInteger("copies", 1);
            }
        }
        /// <summary>
        /// Writes the attributes in the same order ReadXml reads them, passing each the same
        /// default as the read side.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext tc = context.Write("pageSetup"))
            {
                tc.SetOptionalInteger("paperSize", this.PaperSize, 1);
                tc.SetOptionalInteger("firstPageNumber", this.FirstPageNumber, 1);
                tc.SetOptionalEnum<PageSetupOrientation>("orientation", this.Orientation, PageSetupOrientation.Default);
                tc.SetOptionalBoolean("blackAndWhite", this.BlackAndWhite, false);
                tc.SetOptionalBoolean("draft", this.Draft, false);
                tc.SetOptionalBoolean("useFirstPageNumber", this.UseFirstPageNumber, false);
                tc.SetOptionalInteger("horizontalDpi", this.HorizontalDpi, 600);
                tc.SetOptionalInteger("verticalDpi", this.VerticalDpi, 600);
                tc.SetOptionalInteger("copies", this.Copies, 1);
            }
        }

    }

    /// <summary>
    /// Six page margins stored as double attributes of a pageMargins element.
    /// </summary>
    public class PageMargins :IOfficeXmlSerializable
    {
        private double l;
        /// <summary>
        /// Gets or sets the page left margin value. 
        /// </summary>
        public double Left
        {
            get { return l; }
            set { l = value; }
        }
        private double r;
        /// <summary>
        /// Gets or sets the page right margin value.
        /// </summary>
        public double Right
        {
            get { return r; }
            set { r = value; }
        }
        private double t;
        /// <summary>
        /// Gets or sets the page top margin value.
        /// </summary>
        public double Top
        {
            get { return t; }
            set { t = value; }
        }
        private double b;
        /// <summary>
        /// Gets or sets the page bottom margin value.
        /// </summary>
        public double Bottom
        {
            get { return b; }
            set { b = value; }
        }
        private double header;
        /// <summary>
        /// Gets or sets the page header margin value. 
        /// </summary>
        public double Header
        {
            get { return header; }
            set { header = value; }
        }
        private double footer;
        /// <summary>
        /// Gets or sets the page footer margin value.
        /// </summary>
        public double Footer
        {
            get { return footer; }
            set { footer = value; }
        }

        /// <summary>
        /// Uses GetDouble for every attribute, with no fallback value as PageSetup has, and assigns
        /// the backing fields directly rather than through the properties.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var pageMarginsContext = context.Read("pageMargins"))
            {
                this.l = pageMarginsContext.GetDouble("l");
                this.r = pageMarginsContext.GetDouble("r");
                this.t = pageMarginsContext.GetDouble("t");
                this.b = pageMarginsContext.GetDouble("b");
                this.header = pageMarginsContext.GetDouble("header");
                this.footer = pageMarginsContext.GetDouble("footer");
            }
        }
        /// <summary>
        /// Writes l, r, t, b, header and footer in the order ReadXml reads them.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var pageMarginsContext = context.Write("pageMargins"))
            {
                pageMarginsContext.SetDouble("l", l);
                pageMarginsContext.SetDouble("r", r);
                pageMarginsContext.SetDouble("t", t);
                pageMarginsContext.SetDouble("b", b);
                pageMarginsContext.SetDouble("header", header);
                pageMarginsContext.SetDouble("footer", footer);
            }
        }

    }
}
