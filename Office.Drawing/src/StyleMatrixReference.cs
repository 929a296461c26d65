using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A reference into the style matrix of the theme's format scheme (lnRef, fillRef, effectRef):
	/// the index of the style and the colour that replaces its placeholder colour.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.4.2.8</para>
	public class StyleMatrixReference : IOfficeXmlSerializableAs
	{
		/// <summary>
		/// The one-based index into the style list; 0 means no style, and fill indexes from 1001
		/// on point into the background fills.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// The colour to use for phClr, or null.
		/// </summary>
		public ColorBase Color { get; set; }

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (ReadContext c = context.Read(name))
			{
				Index = c.GetUIntegerAsInteger("idx");
				Color = ColorBase.ReadOptionalColor(c);
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext c = context.Write(name))
			{
				c.SetUIntegerAsInteger("idx", Index);
				c.WriteOptionalElement(Color);
			}
		}
	}
}
