using System.Globalization;
using Office.Core.Serialization;
using Office.Drawing.Internals;

namespace Office.Spreadsheet.Drawing
{
	/// <summary>
	/// A corner of a drawing anchor: a zero-based cell and an offset into it. The file keeps the
	/// offsets in EMU; here they are pixels.
	/// </summary>
	public class Marker : IOfficeXmlSerializableAs
	{
		public int Row { get; set; }

		public int Column { get; set; }

		public double RowOffset { get; set; }

		public double ColumnOffset { get; set; }

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (ReadContext c = context.Read(name))
			{
				Column = int.Parse(c.ReadElementString("col"), CultureInfo.InvariantCulture);
				ColumnOffset = EmuConverter.FromEmu(long.Parse(c.ReadElementString("colOff"), CultureInfo.InvariantCulture));
				Row = int.Parse(c.ReadElementString("row"), CultureInfo.InvariantCulture);
				RowOffset = EmuConverter.FromEmu(long.Parse(c.ReadElementString("rowOff"), CultureInfo.InvariantCulture));
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext c = context.Write(name))
			{
				c.WriteElementString("col", Column.ToString(CultureInfo.InvariantCulture));
				c.WriteElementString("colOff", EmuConverter.ToEmu(ColumnOffset).ToString(CultureInfo.InvariantCulture));
				c.WriteElementString("row", Row.ToString(CultureInfo.InvariantCulture));
				c.WriteElementString("rowOff", EmuConverter.ToEmu(RowOffset).ToString(CultureInfo.InvariantCulture));
			}
		}
	}
}
