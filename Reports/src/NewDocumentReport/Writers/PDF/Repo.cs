/*
 * Shared helper for writing PDF reports with iTextSharp. It keeps a registry of element writers
 * keyed by element type, sends each report element to its writer, and flushes the resulting iText
 * elements into Document through the PdfWriter. It also owns one lazily created font used for text
 * and width estimates, a running counter for destination names, and pixel/point conversions at 96
 * and 72 per inch. Its table-width helpers size columns from the page width. Writers must be
 * registered, and Writer, Document and PdfPageWidth set, before elements are produced and flushed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Common.Resources;
using iTextSharp.text;
using iTextSharp.text.pdf;
using IElement = Reports.NewDocumentReport.Elements.IElement;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class Repo
    {
        private const string RegexMatchArabicHebrew = "[\\u0600-\\u06FF\\u0590-\\u05FF]+";
        private const char UnicodeCharStart = '\u202B';
        private const char UnicodeCharEnd = '\u202C';
        /// <summary>
        /// Matches each maximal run of characters from the two Unicode ranges above; SupportRtl
        /// wraps every run it finds.
        /// </summary>
        private readonly Regex _rtlRegex = new Regex(RegexMatchArabicHebrew, RegexOptions.Singleline);
        public static readonly string FontArialPath = Environment.ExpandEnvironmentVariables(@"%systemroot%\Fonts\ARIAL.TTF");
        public static readonly string FontArialUnicodePath = Environment.ExpandEnvironmentVariables(@"%systemroot%\Fonts\ARIALUNI.TTF");
        /// <summary>
        /// Upper bound, in the font's width units, that GetStringWidth returns for any string.
        /// </summary>
        private const float MaxStringLenghtPerColumn = 200f;
        /// <summary>
        /// Holds one writer per exact element type; Register fills it and Get(Type) reads it.
        /// </summary>
        private readonly Dictionary<Type, IElementWriter> _writers = new Dictionary<Type, IElementWriter>();
        /// <summary>
        /// Filled by PdfFont on its first read and not replaced afterwards.
        /// </summary>
        private BaseFont _font;
        /// <summary>
        /// Next number handed out by GetNextDestinationName, starting at 0.
        /// </summary>
        private int _destinationNumber;
        public string FontPath { get; set; }
        public PdfWriter Writer { get; set; }
        public Document Document { get; set; }

        /// <summary>
        /// Resolved once: the font at FontPath if that file exists, with Identity-H encoding,
        /// otherwise the CreateBaseFont fallback chain. Changing FontPath after the first read has
        /// no effect because the cached font is returned.
        /// </summary>
        public BaseFont PdfFont
        {
            get
            {
                if (_font != null) return _font;
                if (File.Exists(FontPath))
                {
                    _font = BaseFont.CreateFont(FontPath, "Identity-H", false);
                    return _font;
                }
                _font = CreateBaseFont();
                return _font;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when a writer for the same TargetType is already
        /// registered, so each type can have only one writer.
        /// </summary>
        public void Register(IElementWriter writer)
        {
            _writers.Add(writer.TargetType, writer);
        }

        /// <summary>
        /// Prefers the Unicode Arial file, then plain Arial, both with Identity-H and the embed
        /// flag false. When neither file exists it uses iText's built-in Helvetica with CP1252
        /// encoding.
        /// </summary>
        public static BaseFont CreateBaseFont()
        {
            string path = string.Empty;
            if (File.Exists(FontArialUnicodePath))
            {
                path = FontArialUnicodePath;
            }
            else if (File.Exists(FontArialPath))
            {
                path = FontArialPath;
            }
            if (!string.IsNullOrEmpty(path))
            {
                return BaseFont.CreateFont(path, BaseFont.IDENTITY_H, false);
            }
            return BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, true);
        }

        /// <summary>
        /// ASCIIEncoding replaces every non-ASCII character with '?'.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            return encoding.GetBytes(str);
        }

        /// <summary>
        /// Despite sharing its name with the overload above, this one decodes the bytes as UTF-8
        /// into a string.
        /// </summary>
        public static string StrToByteArray(byte[] arr)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(arr);
        }

        /// <summary>
        /// A null color keeps the font's default color.
        /// </summary>
        public iTextSharp.text.Font GetRegularFont(float size, BaseColor color)
        {
            var font = new iTextSharp.text.Font(PdfFont, size);
            if (color != null) font.Color = color;
            return font;
        }

        /// <summary>
        /// Dispatches on the element's runtime type to the registered writer, then stamps
        /// parentWidth on the result, overriding whatever the writer set. A null element yields
        /// null, and an unregistered type throws from Get(Type).
        /// </summary>
        public ReportPdfElement Get(IElement element, float parentWidth)
        {
            var result = element != null ? Get(element.GetType()).Get(element, this, parentWidth) : null;
            if (result != null) result.ParentWidth = parentWidth;
            return result;
        }

        public ReportPdfElement Get(IElement element, float parentWidth, ReportBase.Report.ReportTask<IElement> task)
        {
            ReportPdfElement result = null;
            result = element != null ? Get(element.GetType()).Get(element, this, parentWidth) : null;
            if (result != null) result.ParentWidth = parentWidth;
            return result;
        }

        /// <summary>
        /// Splits the width evenly, so parentWidth 300 with three elements gives each element 100.
        /// Select is lazy: the writers run only when the result is enumerated.
        /// </summary>
        public IEnumerable<ReportPdfElement> Get(IEnumerable<IElement> elements, float parentWidth)
        {
            return elements.Select(el => Get(el, parentWidth / elements.Count()));
        }

        /// <summary>
        /// Lookup is by exact type, so a writer registered for a base type or interface is not
        /// found for a derived element type.
        /// </summary>
        public IElementWriter Get(Type type)
        {
            IElementWriter result;
            if (_writers.TryGetValue(type, out result)) return result;
            throw new ArgumentException(string.Format("There is no writer for the type \"{0}\"", type.Name));
        }

        public ReportBase.Report Report { get; set; }
        public float PdfPageWidth { get; set; }

        /// <summary>
        /// Post-increments the counter, so successive reads give "destination0", then
        /// "destination1", and so on; every read uses up a number.
        /// </summary>
        public string GetNextDestinationName
        {
            get { return string.Format("destination{0}", _destinationNumber++); }
        }

        /// <summary>
        /// At 96 pixels and 72 points per inch, 96 pixels give 72 points.
        /// </summary>
        public float PixelsToPoints(float pixels)
        {
            return pixels * 72 / 96f;
        }

        public float PixelsToPoints(double pixels)
        {
            return PixelsToPoints((float)pixels);
        }

        /// <summary>
        /// Inverse of PixelsToPoints: 72 points give 96 pixels.
        /// </summary>
        public float PointsToPixels(float points)
        {
            return points * 96 / 72f;
        }

        /// <summary>
        /// The widths are relative column widths, one per column, handed to SetWidths; a null array
        /// skips that call.
        /// </summary>
        public PdfPTable CreatePdfTable(int colNumber, params int[] widths)
        {
            var pdfTable = CreatePdfTable(colNumber);
            if (widths != null)
                pdfTable.SetWidths(widths);
            return pdfTable;
        }

        /// <summary>
        /// Builds a borderless, unpadded, full-width, left-aligned table with 1 point of spacing
        /// above and below. With SplitLate false and SplitRows true, a row that does not fit is
        /// split at the page break instead of first being moved to the next page.
        /// </summary>
        public PdfPTable CreatePdfTable(int colNumber)
        {
            var pdfTable = new PdfPTable(colNumber) {WidthPercentage = 100};
            pdfTable.DefaultCell.Border = Rectangle.NO_BORDER;
            pdfTable.DefaultCell.Padding = 0;
            pdfTable.SpacingAfter = 1;
            pdfTable.SpacingBefore = 1;
            pdfTable.FooterRows = 0;
            pdfTable.HeaderRows = 0;
            pdfTable.SplitLate = false;
            pdfTable.SplitRows = true;
            pdfTable.HorizontalAlignment = Element.ALIGN_LEFT;
            return pdfTable;
        }

        public PdfPCell CreateAbstractCell()
        {
            return new PdfPCell {Border = Rectangle.NO_BORDER, NoWrap = false, RunDirection = PdfWriter.RUN_DIRECTION_LTR};
        }

        /// <summary>
        /// One-column table holding a single empty, borderless cell, for places that need a table
        /// but have nothing to show.
        /// </summary>
        public PdfPTable CreateNullTable()
        {
            var table = CreatePdfTable(1);
            table.AddCell(CreateAbstractCell());
            return table;
        }

        /// <summary>
        /// Estimates the width as the font's ascent at fontSize times the character count, capped
        /// at MaxStringLenghtPerColumn. For example, an ascent of 8 with 30 characters gives 240,
        /// which is returned as 200. It reads _font directly, so PdfFont must have been read first.
        /// </summary>
        public float GetStringWidth(string str, float fontSize)
        {
            if (string.IsNullOrEmpty(str)) return 0;
            float tempWidth = _font.GetAscentPoint(str, fontSize) * str.Length;
            return tempWidth > MaxStringLenghtPerColumn ? MaxStringLenghtPerColumn : tempWidth;
        }

        /// <summary>
        /// Does nothing unless the wrapper, its iText element, Writer and Document are all set.
        /// </summary>
        public void FlushToDocument(ReportPdfElement element)
        {
            if (element == null) return;
            if (element.Element == null) return;
            if (Writer == null) return;
            if (Document == null) return;
            Document.Add(element.Element);
            if (element.Element is PdfPTable)
                Document.Add(new Paragraph(" ") { Leading = 0 });
            // Clearing the wrapped element after adding it makes a second flush of the same
            // wrapper stop at the null check above.
            element.DisposeElement();
        }

        /// <summary>
        /// Requires Writer to be set.
        /// </summary>
        public int GetCurrentPageNumber()
        {
            return Writer.CurrentPageNumber;
        }

        /// <summary>
        /// Widths above 1 are taken as pixel widths. The other widths share what is left of the
        /// page width, converted from points to pixels, and each width is returned as an integer
        /// percent of that page width. Example: PdfPageWidth 540 points is 720 pixels; for {200, 0,
        /// 0} each zero gets (720 - 200) / 2 = 260, and truncation gives {27, 36, 36}.
        /// </summary>
        public int[] CalculateWidthPercents(float[] widths)
        {
            var defCount = widths.Count() - widths.Where(w => w > 1).Count();
            var structurePageWidth = PointsToPixels(PdfPageWidth);
            double defWidth = (structurePageWidth - widths.Sum()) / (defCount > 0 ? defCount : 1);
            var sngWidths = widths.Select(w => (w > 1) ? w : defWidth);
            return sngWidths.Select(q => (int)((q * 100) / structurePageWidth)).ToArray();
        }

        /// <summary>
        /// When no width exceeds 1, the widths are fractions of totalWidth. Otherwise they are
        /// pixel widths converted to points, and the zero columns share totalWidth minus the
        /// converted sum, so that branch treats totalWidth as points. An empty array returns an
        /// empty result.
        /// </summary>
        public float[] CalculateWidthInPixels(float[] widths, float totalWidth)
        {
            var isPercents = !widths.Any(w => w > 1);
            var count = widths.Count();
            var res = new float[count];
            var emptyCount = widths.Count(w => w == 0);

            // Example: {0.5, 0, 0} with totalWidth 400 gives each zero (1 - 0.5) / 2 = 0.25, so
            // the result is {200, 100, 100}; all zeros split the width evenly. If the fractions
            // already exceed 1 while zeros remain, every column gets an equal share instead.
            if (isPercents)
            {
                var emptyWidth = emptyCount == 0 ? 0 : (1 - widths.Sum())/emptyCount;
                if (emptyWidth < 0) return widths.Select(w => totalWidth/count).ToArray();
                for (var i = 0; i < count; i++)
                {
                    if (widths[i] == 0)
                    {
                        res[i] = totalWidth*emptyWidth;
                    }
                    else
                    {
                        res[i] = totalWidth*widths[i];
                    }
                }
            }
            else
            {
                // Example: {96, 0} with totalWidth 300 turns 96 pixels into 72 points and gives
                // the zero column 300 - 72 = 228.
                var emptyWidth = emptyCount == 0 ? 0 : (totalWidth - PixelsToPoints(widths.Sum()))/emptyCount;
                if (emptyWidth < 0) return widths.Select(w => totalWidth/count).ToArray();
                for (var i = 0; i < count; i++)
                {
                    if (widths[i] == 0)
                    {
                        res[i] = emptyWidth;
                    }
                    else
                    {
                        res[i] = PixelsToPoints(widths[i]);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Replaces each '%' followed by two hex digits with the character of that code, so "a%41b"
        /// becomes "aAb". Text without '%' is returned as is. After a '%' followed by fewer than
        /// two characters or by non-hex digits, the text is kept but the '%' is not.
        /// </summary>
        public string HexString2Ascii(string hexString)
        {
            var sb = new StringBuilder();
            if (hexString.IndexOf('%') < 0) return hexString;
            var splitText = hexString.Split('%');
            sb.Append(splitText[0]);
            foreach (var text in splitText.Skip(1))
            {
                if (text.Length < 2)
                {
                    sb.Append(text);
                    continue;
                }
                var temp = text.Substring(2, text.Length - 2);
                int number;
                if (int.TryParse(text.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number))
                {
                    sb.Append(Convert.ToString(Convert.ToChar(int.Parse(text.Substring(0, 2), NumberStyles.HexNumber))));
                    sb.Append(temp);
                }
                else
                {
                    sb.Append(text);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Turns the string into ASCII bytes, converts those bytes to UTF-7 and decodes them as
        /// UTF-7.
        /// </summary>
        public string ConvertAsciiToUnicode(string theAsciiString)
        {
            Encoding ascii = Encoding.ASCII;
            Encoding unicode = Encoding.UTF7;

            byte[] unicodeBytes = ascii.GetBytes(theAsciiString);
            byte[] asciiBytes = Encoding.Convert(ascii, unicode, unicodeBytes);
            char[] asciiChars = new char[unicode.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
            unicode.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);
            return new string(asciiChars);
        }

        /// <summary>
        /// Takes the first character of the localized "GlobalName" resource and returns true as
        /// soon as any typeface in the font file at fontPath maps it to a glyph, using WPF's glyph
        /// tables. Typefaces without a glyph typeface are skipped, and the resource must be
        /// non-empty.
        /// </summary>
        public bool CheckSupportCurrentLanguage(string fontPath)
        {
            char sign = ResourceService.GetString("GlobalName").ToCharArray(0, 1)[0];
            int identifyUnicodeChar = Convert.ToUInt16(sign);

            ICollection<Typeface> typefaces = Fonts.GetTypefaces(fontPath);

            foreach (Typeface fontfaces in typefaces)
            {
                GlyphTypeface fontguy;
                fontfaces.TryGetGlyphTypeface(out fontguy);
                if (fontguy != null)
                {
                    ushort charGlyph;
                    if (fontguy.CharacterToGlyphMap.TryGetValue(identifyUnicodeChar, out charGlyph))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// iTextsharp.text.pdf.BaseFont does not support Hebrew and Arabic
        /// </summary>
        public string SupportRtl(string text)
        {
            // Works on a copy of the text, wrapping each match between UnicodeCharStart and
            // UnicodeCharEnd. Null, empty or whitespace-only text, and text with no match, come
            // back unchanged.
            if (string.IsNullOrWhiteSpace(text)) return text;
            var matches = _rtlRegex.Matches(text);
            if (matches.Count == 0) return text;
            var correction = 0;

            var sb = new StringBuilder();
            sb.Append(text);

            // Match indices refer to the original text, and each earlier match has already
            // inserted two characters, so correction grows by 2 per match. The end marker goes at
            // length + 1 past the start because the start marker now takes one position. Example:
            // a 3-character run at index 2 gets its start marker at 2 and its end marker at 6.
            foreach (Match arabic in matches)
            {
                var startpos = arabic.Index + correction;
                var endpos = startpos + arabic.Value.Length + 1;
                sb.Insert(startpos, UnicodeCharStart);
                sb.Insert(endpos, UnicodeCharEnd);
                correction += 2;
            }

            return sb.ToString();
        }
    }
}
