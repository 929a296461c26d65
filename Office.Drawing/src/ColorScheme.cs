using System;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The twelve colours of a theme (clrScheme), one for each ColorSchemeIndex.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.6.2</para>
	public class ColorScheme : IOfficeXmlSerializable
	{
		/// <summary>
		/// The element names of the slots, in schema order and in ColorSchemeIndex order.
		/// </summary>
		static readonly string[] slotNames =
			{ "dk1", "lt1", "dk2", "lt2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };

		readonly ColorBase[] colors = new ColorBase[slotNames.Length];

		public string Name { get; set; }

		public ColorBase this[ColorSchemeIndex index]
		{
			get { return colors[(int)index]; }
			set { colors[(int)index] = value; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("clrScheme"))
			{
				Name = c.GetString("name");
				// Every slot is required and holds exactly one colour element.
				for (int i = 0; i < slotNames.Length; i++)
				{
					using (ReadContext slot = c.Read(slotNames[i]))
					{
						colors[i] = ColorBase.ReadColor(slot);
					}
				}
				c.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("clrScheme"))
			{
				c.SetString("name", Name);
				for (int i = 0; i < slotNames.Length; i++)
				{
					colors[i].WriteXmlAs(c, slotNames[i]);
				}
			}
		}
	}
}
