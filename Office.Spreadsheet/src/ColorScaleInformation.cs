/*
 * Blends two spreadsheet colours by a fixed fraction, resolving both against a colour scheme and
 * mixing each scRGB channel, alpha included, linearly.
 */
using System.Windows.Media;
using Office.Drawing;

namespace Office.Spreadsheet
{
	internal class ColorScaleInformation
	{
		private readonly SpreadsheetColor firstColor;
		private readonly SpreadsheetColor secondColor;
		private readonly double interpolationValue;

		public ColorScaleInformation(SpreadsheetColor firstColor, SpreadsheetColor secondColor, double interpolationValue)
		{
			this.firstColor = firstColor;
			this.secondColor = secondColor;
			this.interpolationValue = interpolationValue;
		}

		public Color GetColor(ColorScheme colorScheme)
		{
			Color first = firstColor.GetColor(colorScheme);
			Color second = secondColor.GetColor(colorScheme);

			// With interpolationValue 0.25, a first colour with ScR 1 and a second with ScR 0 give
			// ScR 0.75; the value is not clamped, so anything outside 0..1 extrapolates.
			float firstScale = (float)(1.0 - interpolationValue);
			float secondScale = (float)interpolationValue;

			return Color.FromScRgb(
				first.ScA * firstScale + second.ScA * secondScale,
				first.ScR * firstScale + second.ScR * secondScale,
				first.ScG * firstScale + second.ScG * secondScale,
				first.ScB * firstScale + second.ScB * secondScale
			);
		}
	}
}
