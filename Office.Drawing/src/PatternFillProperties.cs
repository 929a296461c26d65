using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A pattern fill (pattFill): a preset pattern drawn in a foreground colour over a background
	/// colour.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.47</para>
	public class PatternFillProperties : LineFillProperties
	{
		public PresetPatternValue? Preset { get; set; }

		public ColorBase ForegroundColor { get; set; }

		public ColorBase BackgroundColor { get; set; }

		/// <summary>
		/// The pattern itself is not drawn: the brush is the foreground colour, or the background
		/// colour when there is no foreground, or null when neither is given.
		/// </summary>
		internal override Brush ToBrush(ColorScheme colorScheme)
		{
			ColorBase color = ForegroundColor ?? BackgroundColor;
			if (color == null)
			{
				return null;
			}
			var brush = new SolidColorBrush(color.ResolveColor(colorScheme));
			brush.Freeze();
			return brush;
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("pattFill"))
			{
				Preset = c.GetOptionalEnum<PresetPatternValue>("prst");
				ForegroundColor = ColorBase.ReadOptionalColorAs("fgClr", c);
				BackgroundColor = ColorBase.ReadOptionalColorAs("bgClr", c);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("pattFill"))
			{
				c.SetOptionalEnum("prst", Preset);
				if (ForegroundColor != null) ForegroundColor.WriteXmlAs(c, "fgClr");
				if (BackgroundColor != null) BackgroundColor.WriteXmlAs(c, "bgClr");
			}
		}
	}
}
