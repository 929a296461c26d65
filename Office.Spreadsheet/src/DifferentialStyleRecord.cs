using Office.Core;
using Office.Core.Serialization;
using Office.Spreadsheet.Internals;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A differential format (dxf): only the parts it sets override the cell's own format. Used by
	/// conditional formats, tables and filters; records are told apart by identity.
	/// </summary>
	public class DifferentialStyleRecord : IOfficeXmlSerializable
	{
		public Font Font { get; set; }

		public Format Format { get; set; }

		internal int FormatId { get; set; }

		public Fill Background { get; set; }

		public Borders Borders { get; set; }

		/// <summary>
		/// The font and fill are copied, so editing the copy leaves this record as it is.
		/// </summary>
		internal DifferentialStyleRecord Clone()
		{
			DifferentialStyleRecord clone = (DifferentialStyleRecord)MemberwiseClone();
			if (Font != null)
				clone.Font = Font.Clone();
			if (Background != null)
				clone.Background = Background.Clone();
			if (Borders != null)
				clone.Borders = Borders.Clone();
			return clone;
		}

		/// <summary>
		/// Children come in schema order; alignment and protection are skipped.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("dxf"))
			{
				Font = c.ReadOptionalElement<Font>("font");
				if (c.ReaderLocalName == "numFmt")
				{
					using (ReadContext f = c.Read("numFmt"))
					{
						FormatId = f.GetInteger("numFmtId");
						Format = Format.Parse(f.GetString("formatCode"));
					}
				}
				if (c.ReaderLocalName == "fill")
					Background = Fill.ReadFill(c);
				c.WarnIf("alignment");
				Borders = c.ReadOptionalElement<Borders>("border");
				c.WarnIf("protection", "extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("dxf"))
			{
				c.WriteOptionalElement(Font);
				if (Format != null)
				{
					using (WriteContext f = c.Write("numFmt"))
					{
						f.SetInteger("numFmtId", FormatId);
						f.SetString("formatCode", Format.Code);
					}
				}
				c.WriteOptionalElement(Background);
				c.WriteOptionalElement(Borders);
			}
		}
	}
}
