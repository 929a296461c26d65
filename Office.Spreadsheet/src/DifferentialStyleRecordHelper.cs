/*
 * Maps differential style records to and from integer ids: reading resolves an id through the
 * resolver held by the read context, and writing looks the record's id up in the write context's
 * table. A null id or record skips both.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
internal static class DifferentialStyleRecordHelper
{
	internal static DifferentialStyleRecord GetDifferentialStyleRecord(ReadContext ss, int? id)
	{
		if(!id.HasValue)
			return null;
		
		DifferentialStyleRecordResolver resolver = ss.GetData<DifferentialStyleRecordResolver>();
		DifferentialStyleRecord record = resolver[id.Value];
		return record;
	}

	internal static void SetDifferentialStyleRecord(WriteContext context, DifferentialStyleRecord r, string name)
	{
		if(r==null)
			return;

		WriteObjectTable<DifferentialStyleRecord> table = context.GetData<WriteObjectTable<DifferentialStyleRecord>>();
		context.SetInteger(name, table[r]);
	}
}
}
