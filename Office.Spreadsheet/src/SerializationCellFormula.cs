using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The "f" element of a worksheet cell as stored: the formula text and how it is shared.
	/// Cell turns it into an expression once the whole workbook has been read.
	/// </summary>
	internal class SerializationCellFormula : IOfficeXmlSerializable
	{
		/// <summary>
		/// The formula without its leading "=". Cells that only point at a shared formula have
		/// an empty text.
		/// </summary>
		public string Text;

		/// <summary>
		/// The range a shared or array formula covers, as an A1 label.
		/// </summary>
		public string Reference;

		public CellFormulaType Type;

		/// <summary>
		/// The shared formula index; 0 when the attribute is absent.
		/// </summary>
		public int si;

		/// <summary>
		/// Whether an array formula is always calculated.
		/// </summary>
		public bool aca;

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("f"))
			{
				Type = c.GetOptionalEnum<CellFormulaType>("t", CellFormulaType.Normal);
				aca = c.GetOptionalBoolean("aca", false);
				Reference = c.GetOptionalString("ref");
				si = c.GetOptionalInteger("si", 0);
				Text = c.ReadString();
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("f"))
			{
				c.SetOptionalEnum<CellFormulaType>("t", Type, CellFormulaType.Normal);
				c.SetOptionalBoolean("aca", aca, false);
				if (Reference != null)
					c.SetString("ref", Reference);
				if (Type == CellFormulaType.Shared)
					c.SetInteger("si", si);
				c.WriteString(Text);
			}
		}
	}
}
