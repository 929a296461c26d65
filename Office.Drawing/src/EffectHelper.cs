using System.Drawing;
using System.Drawing.Drawing2D;

namespace Office.Drawing
{
	/// <summary>
	/// Gives the drawing surface on which effect content is painted.
	/// </summary>
	public class EffectHelper
	{
		/// <summary>
		/// A smoothing, high-quality surface on the bitmap; the caller disposes it.
		/// </summary>
		public Graphics GetGraphics(Bitmap bitmap)
		{
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			return graphics;
		}
	}
}
