/*
 * Holds a border's color and width as a value-compared object, so two instances with the same
 * color and width are equal under Equals, == and !=.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Reports.NewDocumentReport.Elements.Content
{
	public class BorderInfo : IEquatable<BorderInfo>
	{
		public Color Color { get; set; }

		public double Width { get; set; }

		/// <summary>
		/// Width defaults to 1 when only a color is given.
		/// </summary>
		public BorderInfo(Color color) : this(color, 1) { }

		public BorderInfo(Color color, double i)
		{
			Color = color;

			Width = i;
		}

		public bool Equals(BorderInfo other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;

			return other.Color.Equals(Color) && other.Width == Width;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires the exact type, so an object of a derived type compares unequal here.
			if (obj.GetType() != typeof (BorderInfo)) return false;

			return Equals((BorderInfo) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Width is truncated to int, so widths 1.2 and 1.8 hash alike; equal objects still
				// always get equal hashes.
				return (Color.GetHashCode()*397) ^ (int) Width;
			}
		}

		public static bool operator ==(BorderInfo left, BorderInfo right)
		{
			// object.Equals returns true for two nulls, false for one null, and otherwise calls
			// the Equals override.
			return Equals(left, right);
		}

		public static bool operator !=(BorderInfo left, BorderInfo right)
		{
			return !Equals(left, right);
		}
	}
}
