/*
 * Serialises a tbl element: optional tblPr, then the required grid, then any number of tr rows.
 * WriteXml emits them in the same order that ReadXml reads them.
 */
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Core;

namespace Office.Drawing
{
	internal class Table : IOfficeXmlSerializable
	{
		private readonly List<TableRow> _tr = new List<TableRow>();
		private const string xmlName = "tbl";
		private TableGrid _tblGrid;
		private TableProperties _tblPr;

		public void ReadXml(ReadContext context)
		{
			using (var p = context.Read(xmlName))
			{
				_tblPr = p.ReadOptionalElement<TableProperties>("tblPr");
				_tblGrid = p.ReadElement<TableGrid>();
				// Clearing first makes a repeated ReadXml replace the rows instead of adding to
				// those from an earlier read.
				_tr.Clear();
				_tr.AddRange(p.ReadOptionalWhile<TableRow>("tr"));
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (var w = context.Write(xmlName))
			{
				w.WriteOptionalElement(_tblPr);
				w.WriteElement(_tblGrid);
				w.WriteElements(_tr);
			}
		}
	}
}
