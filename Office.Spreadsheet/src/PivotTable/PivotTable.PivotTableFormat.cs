/*
 * Reads and writes a pivot table "format" element: an action attribute that defaults to
 * Formatting, a dxfId that links to a differential style record, and optional pivotArea and extLst
 * child elements.
 */
using System.Xml;
using Office.Core.Serialization;
using Office.Spreadsheet.Drawing;

namespace Office.Spreadsheet.PivotTable
{
internal class PivotTableFormat : IOfficeXmlSerializable
{
	const string xmlName = "format";

	private FormatAction	_action;
	private PivotArea		_pivotArea;
	private ExtensionList	_extLst;
	private DifferentialStyleRecord _differentialStyleRecord;

	public DifferentialStyleRecord DifferentialStyleRecord
	{
		get { return _differentialStyleRecord; }
	}
	#region IOfficeXmlSerializable Members

	public void ReadXml(ReadContext context)
	{
		using (ReadContext c = context.Read(xmlName))
		{
			_action	= c.GetOptionalEnum<FormatAction>("action", FormatAction.Formatting);

			// The id is resolved immediately through the resolver on the read context, so that
			// resolver must be available before this element is read.
			int? id						= c.GetOptionalInteger("dxfId");
			_differentialStyleRecord	= DifferentialStyleRecordHelper.GetDifferentialStyleRecord(c, id);

			_pivotArea	= c.ReadOptionalElement<PivotArea>("pivotArea");
			_extLst	= c.ReadOptionalElement<ExtensionList>("extLst");
		}
	}

	public void WriteXml(WriteContext context)
	{
		using (WriteContext c = context.Write(xmlName))
		{
			c.SetOptionalEnum<FormatAction>("action", _action, FormatAction.Formatting);

			DifferentialStyleRecordHelper.SetDifferentialStyleRecord(
				c,
				this.DifferentialStyleRecord,
				"dxfId");

			// Child elements are written in the order they are read: pivotArea, then extLst.
			c.WriteOptionalElement(_pivotArea);
			c.WriteOptionalElement(_extLst);
		}
	}
	#endregion
}
}
