using System;
using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// A colour as hue (degrees, 0 to 360), saturation and luminance (0 to 1), with its alpha;
	/// the colour transforms that work on hue, saturation or luminance go through it.
	/// </summary>
	internal struct HslColor
	{
		public byte A;
		public double H;
		public double S;
		public double L;

		public static implicit operator HslColor(Color c)
		{
			double r = c.R / 255.0, g = c.G / 255.0, b = c.B / 255.0;
			double max = Math.Max(r, Math.Max(g, b));
			double min = Math.Min(r, Math.Min(g, b));
			HslColor hsl = new HslColor { A = c.A, L = (max + min) / 2 };
			double d = max - min;
			if (d == 0)
			{
				return hsl;
			}
			hsl.S = hsl.L <= 0.5 ? d / (max + min) : d / (2 - max - min);
			double h;
			if (max == r)
				h = (g - b) / d + (g < b ? 6 : 0);
			else if (max == g)
				h = (b - r) / d + 2;
			else
				h = (r - g) / d + 4;
			hsl.H = h * 60;
			return hsl;
		}

		/// <summary>
		/// Saturation and luminance are clamped to 0..1 and the hue is taken modulo 360, so
		/// transforms may push them out of range.
		/// </summary>
		public static implicit operator Color(HslColor hsl)
		{
			double s = Clamp(hsl.S), l = Clamp(hsl.L);
			double h = ((hsl.H % 360) + 360) % 360 / 360;
			if (s == 0)
			{
				byte v = ToByte(l);
				return Color.FromArgb(hsl.A, v, v, v);
			}
			double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
			double p = 2 * l - q;
			return Color.FromArgb(hsl.A,
			                      ToByte(HueToChannel(p, q, h + 1.0 / 3)),
			                      ToByte(HueToChannel(p, q, h)),
			                      ToByte(HueToChannel(p, q, h - 1.0 / 3)));
		}

		static double HueToChannel(double p, double q, double t)
		{
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			if (t < 1.0 / 6) return p + (q - p) * 6 * t;
			if (t < 0.5) return q;
			if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
			return p;
		}

		internal static double Clamp(double v)
		{
			return v < 0 ? 0 : (v > 1 ? 1 : v);
		}

		internal static byte ToByte(double v)
		{
			return (byte)Math.Round(Clamp(v) * 255);
		}
	}
}
