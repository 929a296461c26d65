/*
 * Serializes a glow effect as a glow element with an optional 64-bit rad attribute and one color
 * child. Radius holds the value after EmuConverter.FromEmu on read, and writing converts it back
 * with EmuConverter.ToEmu before setting rad. The color child is read after the attributes are
 * passed.
 */
using Office.Core.Serialization;
using Office.Drawing.Internals;

namespace Office.Drawing
{
	public class GlowEffect : Effect
	{
		#region Public Properties

		double? _rad;
		ColorBase color;
		
		public ColorBase Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Gets or sets the glow width.
		/// </summary>
		public double? Radius
		{
			get { return _rad; }
			set { _rad = value; }
		}

		#endregion

		#region Protected Methods

		internal override void ReadXmlCore(Core.Serialization.ReadContext context)
		{
			using (Core.Serialization.ReadContext reader = context.Read("glow"))
			{
				Radius = EmuConverter.FromEmu(reader.GetOptionalInteger64("rad"));
				reader.PassAttributes();
				Color = ColorBase.ReadColor(reader);
			}
		}

		internal override void WriteXmlCore(Core.Serialization.WriteContext context)
		{
			using (Core.Serialization.WriteContext writer = context.Write("glow"))
			{
				writer.SetOptionalInteger64("rad", EmuConverter.ToEmu(Radius));
				writer.WriteElement(Color);
			}
		}

		#endregion
	}
}
