/*
 * Models a spreadsheet color in one of four encodings (automatic, explicit RGB, palette index, or
 * theme slot with tint) and reads it from a color element's attributes. ReadColor and
 * ReadOptionalColor pick one subclass by checking the attributes in a fixed order. GetColor turns
 * each kind into a WPF color, taking a color scheme for the kinds that need one. Subclasses must
 * define equality and hashing and write themselves back under a given element name.
 */
using System;
using System.Xml.Serialization;
using Office.Core.Serialization;
using System.Windows.Media;
using Office.Drawing;

namespace Office.Spreadsheet
{
	public abstract class SpreadsheetColor
	{
		public abstract override int GetHashCode();
		public abstract override bool Equals(object obj);
		internal abstract void WriteXmlAs(string name, WriteContext context);

		public abstract Color GetColor(ColorScheme colorScheme);

		public static SpreadsheetColor ReadColor(string name, ReadContext context)
		{
			using (context.Read(name)) {
				return ReadColor(context);
			}
		}
		/// <summary>
		/// Priority is auto, then rgb, then indexed, then theme, and lower-priority attributes are
		/// ignored; for example, rgb plus theme gives an RgbColor.
		/// </summary>
		static SpreadsheetColor ReadColor(ReadContext c)
		{
			Workbook workbook = c.GetData<Workbook>();
			bool? auto = c.GetOptionalBoolean("auto");
			int? indexed = c.GetOptionalInteger("indexed");
			string rgb = c.GetOptionalString("rgb");
			int? theme = c.GetOptionalInteger("theme");
			double? tint = c.GetOptionalDouble("tint");
			if (auto != null) {
				// The flag passed says whether a FillMarker is present in the context data.
				return new AutomaticColor(c.GetData<FillMarker>() != null);
			} else if (rgb != null) {
				return new RgbColor((Color)ColorConverter.ConvertFromString("#" + rgb));
			} else if (indexed != null) {
				// Indexed colors are looked up in the workbook's style sheet, so a Workbook must
				// be in the context data; the index itself is kept as well.
				return new IndexedColor(workbook.StyleSheet.GetIndexedColor(indexed.Value), indexed.Value);
			} else {
				return new ThemeColor((ColorSchemeIndex)theme.Value, tint);
			}
		}
		/// <summary>
		/// Uses the same priority as ReadColor but returns null when none of the four attributes is
		/// present, and it reads the current element instead of opening a named child.
		/// </summary>
		public static SpreadsheetColor ReadOptionalColor(ReadContext c)
		{
			Workbook workbook = c.GetData<Workbook>();
			bool? auto = c.GetOptionalBoolean("auto");
			int? indexed = c.GetOptionalInteger("indexed");
			string rgb = c.GetOptionalString("rgb");
			int? theme = c.GetOptionalInteger("theme");
			double? tint = c.GetOptionalDouble("tint");
			if (auto != null) {
				return new AutomaticColor(c.GetData<FillMarker>() != null);
			} else if (rgb != null) {
				return new RgbColor((Color)ColorConverter.ConvertFromString("#" + rgb));
			} else if (indexed != null) {
				return new IndexedColor(workbook.StyleSheet.GetIndexedColor(indexed.Value), indexed.Value);
			} else if (theme != null) {
				return new ThemeColor((ColorSchemeIndex)theme.Value, tint);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Lets a WPF Color be used wherever a SpreadsheetColor is expected, always as an RgbColor.
		/// </summary>
		public static implicit operator SpreadsheetColor (Color color) {
			return new RgbColor(color);
		}
	}

	public class RgbColor : SpreadsheetColor
	{

		public RgbColor() { }
		public RgbColor(Color color)
		{
			this.color = color;
		}
		/// <summary>
		/// Ignores the scheme and returns the stored color as it is.
		/// </summary>
		public override Color GetColor(ColorScheme colorScheme)
		{
			return color;
		}

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}
		Color color;
		public override int GetHashCode()
		{
			return color.GetHashCode();
		}

		/// <summary>
		/// Equal only to another RgbColor with the same color, so it never equals a different
		/// subclass that resolves to the same color.
		/// </summary>
		public override bool Equals(object obj)
		{
			RgbColor other = obj as RgbColor;
			if (other == null) return false;
			return other.color.Equals(color);
		}
		internal override void WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext wc = context.Write(name)) {
				int r = color.R;
				int g = color.G;
				int b = color.B;
				// Written as eight hex digits with FF in front and the color's own alpha left out;
				// for example, R=255, G=0, B=16 gives FFFF0010. Read back through ColorConverter
				// with a leading '#', that value becomes a fully opaque color.
				string value = "FF" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
				wc.SetString("rgb", value);
			}
		}
	}


}
