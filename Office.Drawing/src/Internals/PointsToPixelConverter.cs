using System;

namespace Office.Drawing.Internals
{
	/// <summary>
	/// The 4/3 ratio is 96 pixels per inch over 72 points per inch: 12 pt gives 16 px, and 16 px
	/// gives 12 pt.
	/// </summary>
	internal static class PointsToPixelConverter
	{
		/// <summary>
		/// Point to Pixel Converter
		/// </summary>
		/// <param name="value">Value in Point</param>
		/// <returns>Value in Pixel</returns>
		internal static double ToPixel(double value)
		{
			return value * 4.0 / 3.0;
		}

		/// <summary>
		/// Pixel to Point Converter
		/// </summary>
		/// <param name="value">Value in Pixel</param>
		/// <returns>Value in Point</returns>
		internal static double ToPoint(double value)
		{
			return value * 3.0 / 4.0;
		}
	}
}
