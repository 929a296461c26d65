// Stand-in, written for this project, for the word-processing library's formatting: fonts, paragraph
// formats, shading, borders and page setup, with the enums its callers name. DocxWriter writes them as
// OpenXML properties.
using System.Drawing;

namespace Aspose.Words
{
    public enum ParagraphAlignment
    {
        Left,
        Center,
        Right
    }

    public enum Underline
    {
        None,
        Single
    }

    public enum BreakType
    {
        ParagraphBreak
    }

    public enum Orientation
    {
        Portrait
    }

    public enum PaperSize
    {
        A4
    }

    public enum LineStyle
    {
        None,
        Single
    }

    public enum TextureIndex
    {
        /// <summary>A plain fill in the background color.</summary>
        TextureNone
    }

    public enum BorderType
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public enum SaveFormat
    {
        Docx
    }

    public static class ControlChar
    {
        public const string Tab = "\t";
    }

    /// <summary>
    /// Stand-in for the library's own licence file call. The stand-in needs no licence, so SetLicense
    /// accepts the call and does nothing: it checks no licence and reports none as checked. It is not
    /// this product's licence check.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
        }
    }

    public class Shading
    {
        /// <summary>Color.Empty (and Transparent) give no fill.</summary>
        public Color BackgroundPatternColor { get; set; }
        public Color ForegroundPatternColor { get; set; }

        internal Shading Clone()
        {
            return (Shading)MemberwiseClone();
        }
    }

    public class Font
    {
        internal Font()
        {
            ClearFormatting();
        }

        public string Name { get; set; }
        /// <summary>Size in points.</summary>
        public double Size { get; set; }
        /// <summary>Size in points of right-to-left text.</summary>
        public double SizeBi { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public Underline Underline { get; set; }
        /// <summary>Color.Empty is the automatic color.</summary>
        public Color Color { get; set; }
        /// <summary>Any color; written as the run's shading, since the format's own highlight knows only a few colors.</summary>
        public Color HighlightColor { get; set; }
        /// <summary>The text runs right to left.</summary>
        public bool Bidi { get; set; }
        public Shading Shading { get; private set; }

        /// <summary>Back to the defaults: the default font (see FontSettings) at 10 points, plain, automatic color.</summary>
        public void ClearFormatting()
        {
            Name = Fonts.FontSettings.DefaultFontName;
            Size = 10;
            SizeBi = 10;
            Bold = false;
            Italic = false;
            Underline = Underline.None;
            Color = Color.Empty;
            HighlightColor = Color.Empty;
            Bidi = false;
            Shading = new Shading();
        }

        internal Font Clone()
        {
            var copy = (Font)MemberwiseClone();
            copy.Shading = Shading.Clone();
            return copy;
        }
    }

    public class ParagraphFormat
    {
        internal ParagraphFormat()
        {
            Shading = new Shading();
        }

        public ParagraphAlignment Alignment { get; set; }
        public Shading Shading { get; private set; }
        /// <summary>Space before and after the paragraph, in points.</summary>
        public double SpaceBefore { get; set; }
        public double SpaceAfter { get; set; }

        internal ParagraphFormat Clone()
        {
            var copy = (ParagraphFormat)MemberwiseClone();
            copy.Shading = Shading.Clone();
            return copy;
        }
    }

    /// <summary>One side of a border. Giving a width to a side without a line gives it a single line.</summary>
    public class BorderLine
    {
        private double _lineWidth;

        internal BorderLine()
        {
            LineStyle = LineStyle.Single;
            _lineWidth = 0.5;
        }

        public LineStyle LineStyle { get; set; }
        public Color Color { get; set; }

        /// <summary>Width in points.</summary>
        public double LineWidth
        {
            get { return _lineWidth; }
            set
            {
                _lineWidth = value;
                if (value > 0 && LineStyle == LineStyle.None)
                {
                    LineStyle = LineStyle.Single;
                }
            }
        }

        internal void Set(LineStyle lineStyle, double lineWidth, Color color)
        {
            LineStyle = lineStyle;
            _lineWidth = lineWidth;
            Color = color;
        }

        internal BorderLine Clone()
        {
            return (BorderLine)MemberwiseClone();
        }
    }

    /// <summary>The four sides of a border; Color and LineWidth set all four.</summary>
    public class BorderCollection
    {
        internal BorderCollection()
        {
            Top = new BorderLine();
            Bottom = new BorderLine();
            Left = new BorderLine();
            Right = new BorderLine();
        }

        public BorderLine Top { get; private set; }
        public BorderLine Bottom { get; private set; }
        public BorderLine Left { get; private set; }
        public BorderLine Right { get; private set; }

        public BorderLine this[BorderType borderType]
        {
            get { return Sides[(int)borderType]; }
        }

        private BorderLine[] Sides
        {
            get { return new[] { Top, Bottom, Left, Right }; }
        }

        public Color Color
        {
            get { return Top.Color; }
            set
            {
                foreach (var side in Sides)
                {
                    side.Color = value;
                }
            }
        }

        public double LineWidth
        {
            get { return Top.LineWidth; }
            set
            {
                foreach (var side in Sides)
                {
                    side.LineWidth = value;
                }
            }
        }

        /// <summary>Takes every line away.</summary>
        public void ClearFormatting()
        {
            foreach (var side in Sides)
            {
                side.Set(LineStyle.None, 0, Color.Empty);
            }
        }

        internal BorderCollection Clone()
        {
            var copy = (BorderCollection)MemberwiseClone();
            copy.Top = Top.Clone();
            copy.Bottom = Bottom.Clone();
            copy.Left = Left.Clone();
            copy.Right = Right.Clone();
            return copy;
        }
    }

    /// <summary>Page size and margins of a section, in points; A4 portrait with 72-point margins at first.</summary>
    public class PageSetup
    {
        private PaperSize _paperSize;

        internal PageSetup()
        {
            PaperSize = PaperSize.A4;
            LeftMargin = RightMargin = TopMargin = BottomMargin = 72;
            HeaderDistance = 36;
        }

        public PaperSize PaperSize
        {
            get { return _paperSize; }
            set
            {
                _paperSize = value;
                // A4 is 210 x 297 mm.
                PageWidth = 595.3;
                PageHeight = 841.9;
            }
        }

        /// <summary>Portrait, the only orientation callers set, is what is written.</summary>
        public Orientation Orientation { get; set; }

        public double PageWidth { get; private set; }
        internal double PageHeight { get; private set; }
        public double LeftMargin { get; set; }
        public double RightMargin { get; set; }
        public double TopMargin { get; set; }
        public double BottomMargin { get; set; }
        /// <summary>The distance of the header from the top edge.</summary>
        public double HeaderDistance { get; set; }
        public bool DifferentFirstPageHeaderFooter { get; set; }

        internal PageSetup Clone()
        {
            return (PageSetup)MemberwiseClone();
        }
    }
}

namespace Aspose.Words.Fonts
{
    public static class FontSettings
    {
        static FontSettings()
        {
            DefaultFontName = "Times New Roman";
        }

        /// <summary>The font of text that names none; it is written as the document's default font.</summary>
        public static string DefaultFontName { get; set; }
    }
}

namespace Aspose.Words.Saving
{
    public class SaveOptions
    {
        protected SaveOptions(SaveFormat saveFormat)
        {
            SaveFormat = saveFormat;
        }

        internal SaveFormat SaveFormat { get; private set; }
    }

    public class OoxmlSaveOptions : SaveOptions
    {
        public OoxmlSaveOptions(SaveFormat saveFormat)
            : base(saveFormat)
        {
        }

        /// <summary>
        /// A document with a password is not written: the served libraries cannot encrypt it, and an
        /// unprotected file must not stand in for a protected one (Document.Save throws).
        /// </summary>
        public string Password { get; set; }

        /// <summary>Kept for callers; the document is built in memory, so no temporary files are made.</summary>
        public string TempFolder { get; set; }
    }
}
