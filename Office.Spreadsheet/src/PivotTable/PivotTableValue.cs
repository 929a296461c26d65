using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// One shared item of a pivot cache field: a boolean (b), a date (d), a number (n) or a text
	/// (s).
	/// </summary>
	internal abstract class PivotTableValue : IOfficeXmlSerializable
	{
		public abstract void ReadXml(ReadContext context);

		public abstract void WriteXml(WriteContext context);

		/// <summary>
		/// Reads the item at the current element, of the kind its name gives; any other kind
		/// throws NotSupportedException.
		/// </summary>
		internal static PivotTableValue Read(ReadContext context)
		{
			PivotTableValue value;
			switch (context.ReaderLocalName)
			{
				case "b":
					value = new PivotTableBoolean();
					break;
				case "d":
					value = new PivotTableDateTime();
					break;
				case "n":
					value = new PivotTableNumber();
					break;
				case "s":
					value = new PivotTableString();
					break;
				default:
					throw new NotSupportedException(context.ReaderLocalName);
			}
			value.ReadXml(context);
			return value;
		}
	}
}
