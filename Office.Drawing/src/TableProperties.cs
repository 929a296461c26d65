using System;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The properties of a table (tblPr): which parts of the table style apply, its fill and
	/// effects, and the id of its table style. A table style written out in full is not kept.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.3.15</para>
	internal class TableProperties : IOfficeXmlSerializable
	{
		internal const string xmlName = "tblPr";

		public bool RightToLeft { get; set; }
		public bool FirstRow { get; set; }
		public bool FirstColumn { get; set; }
		public bool LastRow { get; set; }
		public bool LastColumn { get; set; }
		public bool BandRow { get; set; }
		public bool BandColumn { get; set; }
		public FillProperties FillProperties { get; set; }
		public EffectProperties EffectProperties { get; set; }
		public Guid? TableStyleId { get; set; }

		public void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(xmlName))
			{
				RightToLeft = c.GetOptionalBoolean("rtl", false);
				FirstRow = c.GetOptionalBoolean("firstRow", false);
				FirstColumn = c.GetOptionalBoolean("firstCol", false);
				LastRow = c.GetOptionalBoolean("lastRow", false);
				LastColumn = c.GetOptionalBoolean("lastCol", false);
				BandRow = c.GetOptionalBoolean("bandRow", false);
				BandColumn = c.GetOptionalBoolean("bandCol", false);
				FillProperties = FillProperties.ReadFillProperties(c);
				EffectProperties = EffectProperties.ReadEffectProperties(c);
				c.WarnIf("tableStyle");
				string id = c.ReadOptionalElementString("tableStyleId");
				TableStyleId = id == null ? (Guid?)null : new Guid(id);
				c.WarnIf("extLst");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(xmlName))
			{
				c.SetOptionalBoolean("rtl", RightToLeft, false);
				c.SetOptionalBoolean("firstRow", FirstRow, false);
				c.SetOptionalBoolean("firstCol", FirstColumn, false);
				c.SetOptionalBoolean("lastRow", LastRow, false);
				c.SetOptionalBoolean("lastCol", LastColumn, false);
				c.SetOptionalBoolean("bandRow", BandRow, false);
				c.SetOptionalBoolean("bandCol", BandColumn, false);
				c.WriteOptionalElement(FillProperties);
				c.WriteOptionalElement(EffectProperties);
				if (TableStyleId != null)
				{
					// Braced, as table style ids are written elsewhere.
					c.WriteElementString("tableStyleId", "{" + TableStyleId.Value + "}");
				}
			}
		}
	}
}
