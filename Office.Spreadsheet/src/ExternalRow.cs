/*
 * One row of cached external data, made of a row number and its cells, read from and written back
 * to a row element.
 */
using System.IO.Packaging;
using System.Windows;
using System.Xml.Serialization;
using Office.Core.Serialization;
using System.Collections.Generic;

namespace Office.Spreadsheet
{
	class ExternalRow : IOfficeXmlSerializable
	{
		int r;

		public void ReadXml(ReadContext context)
		{
			using (ReadContext rc = context.Read("row")) {
				// The r attribute is required, and cell children are read in order until the next
				// element is not named cell.
				r = rc.GetInteger("r");
				while (rc.ReaderLocalName == "cell") {
					Cells.Add(rc.ReadElement<ExternalCell>());
				}
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (WriteContext wc = context.Write("row")) {
				wc.SetInteger("r", r);
				foreach (ExternalCell cell in Cells) {
					wc.WriteElement(cell);
				}
			}
		}
		public int RowIndex
		{
			get { return r; }
		}

		/// <summary>
		/// ReadXml only appends here and never clears the list.
		/// </summary>
		readonly List<ExternalCell> _cells = new List<ExternalCell>();
		public List<ExternalCell> Cells
		{
			get { return _cells; }
		}
	}
}
