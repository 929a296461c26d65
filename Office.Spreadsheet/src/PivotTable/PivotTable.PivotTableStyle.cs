/*
 * Reads and writes a pivotTableStyleInfo element that holds a style name and five show flags.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
internal class PivotTableStyle : IOfficeXmlSerializable
{
	const string xmlName = "pivotTableStyleInfo";

	private String		_name;
	/// <summary>
	/// The flags are nullable and are read without a default, so an absent attribute stays null
	/// rather than becoming false, and that same null is passed back on write.
	/// </summary>
	private bool?		_showRowHeaders;
	private bool?		_showColHeaders;
	private bool?		_showRowStripes;
	private bool?		_showColStripes;
	private bool?		_showLastColumn;
	
	#region IOfficeXmlSerializable Members

	public void ReadXml(ReadContext context)
	{
		using (ReadContext c = context.Read(xmlName))
		{
			_name					= c.GetOptionalString("name");
			_showRowHeaders			= c.GetOptionalBoolean("showRowHeaders");
			_showColHeaders			= c.GetOptionalBoolean("showColHeaders");
			_showRowStripes			= c.GetOptionalBoolean("showRowStripes");
			_showColStripes			= c.GetOptionalBoolean("showColStripes");
			_showLastColumn			= c.GetOptionalBoolean("showLastColumn");
		}
	}

	public void WriteXml(WriteContext context)
	{
		using (WriteContext c = context.Write(xmlName))
		{
			// Values are written under the same attribute names they were read from.
			c.SetOptionalString("name",				_name);
			c.SetOptionalBoolean("showRowHeaders",	_showRowHeaders);
			c.SetOptionalBoolean("showColHeaders",	_showColHeaders);
			c.SetOptionalBoolean("showRowStripes",	_showRowStripes);
			c.SetOptionalBoolean("showColStripes",	_showColStripes);
			c.SetOptionalBoolean("showLastColumn",	_showLastColumn);
		}
	}
	#endregion
}
}
