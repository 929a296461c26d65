using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Office.Drawing.Internals;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The laid-out text of a cell: its formatted value wrapped to the column width in the
	/// cell's font.
	/// </summary>
	internal class CellDisplayInfo
	{
		/// <summary>
		/// Room left around the text, in pixels, as FontMetrics leaves for one line.
		/// </summary>
		private const double padding = 2;

		private readonly FormattedText _text;

		public CellDisplayInfo(Cell cell)
		{
			string s = cell.FormattedValue ?? "";
			_text = new FormattedText(s, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, cell.Typeface,
			                          PointsToPixelConverter.ToPixel(cell.FontSize), Brushes.Black);
			_text.Trimming = TextTrimming.None;
			_text.MaxTextWidth = Math.Max(1, cell.Column.ActualWidth - padding);
		}

		/// <summary>
		/// The height of all wrapped lines plus the padding, in pixels.
		/// </summary>
		public double TextHeight
		{
			get { return Math.Ceiling(_text.Height) + padding; }
		}
	}
}
