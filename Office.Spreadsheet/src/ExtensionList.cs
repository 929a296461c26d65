/*
 * Both serialization methods throw NotSupportedException, so reading or writing an extension list
 * through this type always fails.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet 
{
internal class ExtensionList : IOfficeXmlSerializable
{
	#region IOfficeXmlSerializable Members

	public void ReadXml(ReadContext context)
	{
		throw new NotSupportedException();
	}

	public void WriteXml(WriteContext context)
	{
		throw new NotSupportedException();
	}
	#endregion
}
}
