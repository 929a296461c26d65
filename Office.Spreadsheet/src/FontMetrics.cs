using System;
using System.Collections.Generic;
using System.Windows.Media;
using Office.Drawing.Internals;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Row heights that fonts need, measured from the font family's line spacing and kept per
	/// family and size.
	/// </summary>
	internal class FontMetrics
	{
		/// <summary>
		/// Room left above and below the text, in pixels.
		/// </summary>
		private const double padding = 2;

		private readonly Dictionary<KeyValuePair<FontFamily, double>, double> _heights = new Dictionary<KeyValuePair<FontFamily, double>, double>();

		/// <summary>
		/// The height in pixels of one line in the style's font; 11 point Calibri gives 20.
		/// </summary>
		internal double GetHeightForStyleRecord(StyleRecord record, Workbook workbook)
		{
			FontFamily family = record.FontFamily ?? workbook.FontFamily;
			double size = record.FontSize;
			KeyValuePair<FontFamily, double> key = new KeyValuePair<FontFamily, double>(family, size);
			double height;
			if (!_heights.TryGetValue(key, out height))
			{
				height = Math.Ceiling(PointsToPixelConverter.ToPixel(size) * family.LineSpacing) + padding;
				_heights.Add(key, height);
			}
			return height;
		}
	}
}
