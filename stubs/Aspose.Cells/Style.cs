// Stand-in, written for this project, for the spreadsheet library's cell formatting: a style (font,
// alignment, wrapping, number format) that NpoiWriter turns into an NPOI cell style on saving.
using System.Drawing;

namespace Aspose.Cells
{
    public enum TextAlignmentType
    {
        General,
        Left,
        Top,
        Justify
    }

    public enum TextDirectionType
    {
        Context
    }

    public enum FontUnderlineType
    {
        None,
        Single,
        DoubleAccounting
    }

    public class Font
    {
        internal Font()
        {
            Name = "Calibri";
            Size = 11;
        }

        public string Name { get; set; }
        public int Size { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public FontUnderlineType Underline { get; set; }
        /// <summary>Color.Empty leaves the automatic (black) color.</summary>
        public Color Color { get; set; }

        internal Font Clone()
        {
            return (Font)MemberwiseClone();
        }

        internal string Key
        {
            get { return string.Join("|", Name, Size, IsBold, IsItalic, Underline, Color.ToArgb()); }
        }
    }

    public class Style
    {
        public Style()
        {
            Font = new Font();
        }

        public Font Font { get; private set; }
        /// <summary>A built-in number format id, e.g. 1 for "0" and 49 for text; 0 is General.</summary>
        public int Number { get; set; }
        public TextAlignmentType HorizontalAlignment { get; set; }
        /// <summary>General leaves the sheet's default (bottom).</summary>
        public TextAlignmentType VerticalAlignment { get; set; }
        public bool IsTextWrapped { get; set; }
        /// <summary>Context is the default reading order, so nothing is written for it.</summary>
        public TextDirectionType TextDirection { get; set; }

        internal Style Clone()
        {
            var copy = (Style)MemberwiseClone();
            copy.Font = Font.Clone();
            return copy;
        }

        internal string Key
        {
            get { return string.Join("|", Font.Key, Number, HorizontalAlignment, VerticalAlignment, IsTextWrapped); }
        }
    }

    /// <summary>Says which parts of a style ApplyStyle copies; All copies every part.</summary>
    public class StyleFlag
    {
        public bool All { get; set; }
    }

    /// <summary>The font of a run of characters inside a text cell.</summary>
    public class FontSetting
    {
        internal FontSetting(int startIndex, int length, Font font)
        {
            StartIndex = startIndex;
            Length = length;
            Font = font;
        }

        internal int StartIndex { get; private set; }
        internal int Length { get; private set; }
        public Font Font { get; private set; }
    }
}
