using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Inverts the alpha of the colours that match the optional colour.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.4</para>
	public class AlphaInverseEffect : Effect
	{
		public ColorBase Color { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("alphaInv"))
			{
				Color = ColorBase.ReadOptionalColor(r);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("alphaInv"))
			{
				w.WriteOptionalElement(Color);
			}
		}
	}
}
