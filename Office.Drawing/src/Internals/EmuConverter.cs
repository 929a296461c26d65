/*
 * Converts between EMU lengths and pixels by way of points, at 12700 EMU per point. The nullable
 * overloads return null for null input and otherwise defer to the plain conversions.
 */
using Office.Drawing.Internals;

namespace Office.Drawing.Internals
{
	public static class EmuConverter
	{
		public static double FromEmu (long d)
		{
			return PointsToPixelConverter.ToPixel (d / 12700.0);
		}
		
		public static double? FromEmu (long? d)
		{
			if (d == null)
				return null;
			return PointsToPixelConverter.ToPixel (d.Value / 12700.0);
		}

		public static long ToEmu (double d)
		{
			// The cast to long drops any fractional part, so the result is rounded toward zero.
			return (long) PointsToPixelConverter.ToPoint (d * 12700.0);
		}
		
		public static long? ToEmu (double? d)
		{
			if (d == null)
				return null;
			return ToEmu (d.Value);
		}
	}
}
