using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// One edge of a cell border: a line style and an optional colour. Two borders are equal when
	/// style and colour are.
	/// </summary>
	public class Border : IOfficeXmlSerializableAs
	{
		public BorderStyle Style { get; set; }

		public SpreadsheetColor Color { get; set; }

		public static Border Create(BorderStyle style)
		{
			return new Border { Style = style };
		}

		public override bool Equals(object obj)
		{
			Border other = obj as Border;
			return other != null && other.Style == Style && object.Equals(other.Color, Color);
		}

		public override int GetHashCode()
		{
			return Style.GetHashCode() + (Color == null ? 0 : Color.GetHashCode());
		}

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (ReadContext c = context.Read(name))
			{
				Style = c.GetOptionalEnum("style", BorderStyle.None);
				if (c.ReaderLocalName == "color")
					Color = SpreadsheetColor.ReadColor("color", c);
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext c = context.Write(name))
			{
				c.SetOptionalEnum("style", Style, BorderStyle.None);
				if (Color != null)
					Color.WriteXmlAs("color", c);
			}
		}
	}
}
