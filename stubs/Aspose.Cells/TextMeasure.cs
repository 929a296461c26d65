// Stand-in helper, written for this project: measures cell text in pixels (96 DPI) with System.Drawing,
// for fitting column widths and row heights.
using System;
using System.Drawing;

namespace Aspose.Cells
{
    internal static class TextMeasure
    {
        private static readonly object Lock = new object();
        private static Graphics _graphics;

        private static Graphics Graphics
        {
            get
            {
                if (_graphics == null)
                {
                    var bitmap = new Bitmap(1, 1);
                    bitmap.SetResolution(96, 96);
                    _graphics = Graphics.FromImage(bitmap);
                }
                return _graphics;
            }
        }

        public static int Width(string text, Font font)
        {
            return (int)Math.Ceiling(Measure(text, font, 0).Width);
        }

        /// <summary>The height of the text, wrapped at wrapWidth pixels when that is above 0.</summary>
        public static int Height(string text, Font font, int wrapWidth)
        {
            return (int)Math.Ceiling(Measure(string.IsNullOrEmpty(text) ? " " : text, font, wrapWidth).Height);
        }

        private static SizeF Measure(string text, Font font, int wrapWidth)
        {
            if (string.IsNullOrEmpty(text))
            {
                return SizeF.Empty;
            }
            var style = (font.IsBold ? FontStyle.Bold : FontStyle.Regular) | (font.IsItalic ? FontStyle.Italic : FontStyle.Regular);
            lock (Lock)
            {
                using (var f = new System.Drawing.Font(font.Name, font.Size > 0 ? font.Size : 11, style, GraphicsUnit.Point))
                {
                    return wrapWidth > 0 ? Graphics.MeasureString(text, f, wrapWidth) : Graphics.MeasureString(text, f);
                }
            }
        }
    }
}
