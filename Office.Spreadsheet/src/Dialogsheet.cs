using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A dialog sheet of an older workbook. It keeps no content of its own: its part is read
	/// past and written back empty.
	/// </summary>
	public class Dialogsheet : Sheet
	{
		internal Dialogsheet(Workbook workbook, SheetInfo info)
			: base(workbook, info)
		{
		}

		internal override IEnumerable<CustomSheetView> GetCustomSheetViews()
		{
			yield break;
		}

		internal override string UriPrefix
		{
			get { return "/xl/dialogsheets/sheet"; }
		}

		internal override string ContentType
		{
			get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.dialogsheet+xml"; }
		}

		internal override string RelationshipType
		{
			get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/dialogsheet"; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			context.WarnIf(context.ReaderLocalName);
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("dialogsheet"))
			{
			}
		}
	}
}
