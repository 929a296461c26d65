using System.Collections.Generic;
using System.Windows.Media;
using Office.Drawing;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Frozen solid brushes for spreadsheet colours, one per resolved colour.
	/// </summary>
	internal static class ColorBrushManager
	{
		private static readonly Dictionary<Color, SolidColorBrush> _brushes = new Dictionary<Color, SolidColorBrush>();

		/// <summary>
		/// The colour is resolved against the scheme; a null colour paints black.
		/// </summary>
		public static SolidColorBrush GetBrush(SpreadsheetColor color, ColorScheme colorScheme)
		{
			Color c = color == null ? Colors.Black : color.GetColor(colorScheme);
			lock (_brushes)
			{
				SolidColorBrush brush;
				if (!_brushes.TryGetValue(c, out brush))
				{
					brush = new SolidColorBrush(c);
					brush.Freeze();
					_brushes.Add(c, brush);
				}
				return brush;
			}
		}
	}
}
