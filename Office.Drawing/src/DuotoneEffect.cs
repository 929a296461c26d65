/*
 * Serializes a duotone effect as a duotone element. It has two transfer modes as optional
 * attributes and two colors as child elements. Reading takes the attributes first and then calls
 * ColorBase.ReadColor twice, so the first color child becomes Color1 and the second becomes
 * Color2. Writing keeps that layout: attributes, then Color1, then Color2.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class DuotoneEffect : Effect
	{
		#region Public Properties

		ColorBase color1;

		public ColorBase Color1
		{
			get { return color1; }
			set { color1 = value; }
		}

		ColorBase color2;

		public ColorBase Color2
		{
			get { return color2; }
			set { color2 = value; }
		}

		DuotoneTransferMode xfr1;

		/// <summary>
		/// Gets or sets the duotone transfer mode for the first color
		/// </summary>
		public DuotoneTransferMode Xfr1
		{
			get { return xfr1; }
			set { xfr1 = value; }
		}

		DuotoneTransferMode xfr2;

		/// <summary>
		/// Gets or sets the duotone transfer mode for the second color
		/// </summary>
		public DuotoneTransferMode Xfr2
		{
			get { return xfr2; }
			set { xfr2 = value; }
		}

		#endregion

		#region Protected Methods

		internal override void ReadXmlCore(Core.Serialization.ReadContext context)
		{
			using (Core.Serialization.ReadContext reader = context.Read("duotone"))
			{
				Xfr1 = reader.GetOptionalEnum<DuotoneTransferMode>("xfr1", DuotoneTransferMode.lin);
				Xfr2 = reader.GetOptionalEnum<DuotoneTransferMode>("xfr2", DuotoneTransferMode.invLin);
				// This sits after both attribute reads and before the color reads, the same order
				// GlowEffect uses. Any new attribute read belongs above this call.
				reader.PassAttributes();
				Color1 = ColorBase.ReadColor(reader);
				Color2 = ColorBase.ReadColor(reader);
			}
		}

		internal override void WriteXmlCore(Core.Serialization.WriteContext context)
		{
			using (Core.Serialization.WriteContext writer = context.Write("duotone"))
			{
				// Each mode is written with the same default the reader uses: lin for xfr1 and
				// invLin for xfr2. A value read back from a missing attribute therefore writes out
				// unchanged.
				writer.SetOptionalEnum<DuotoneTransferMode>("xfr1", Xfr1, DuotoneTransferMode.lin);
				writer.SetOptionalEnum<DuotoneTransferMode>("xfr2", Xfr2, DuotoneTransferMode.invLin);
				writer.WriteOptionalElement((Color1));
				writer.WriteOptionalElement((Color2));
			}
		}

		#endregion
	}
}
