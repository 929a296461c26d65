/*
 * Reads and writes the tblStyleLst element: a required def attribute parsed into a Guid, followed
 * by any tblStyle children collected in order.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class TableStyleList : IOfficeXmlSerializable
	{
		const string xmlName = "tblStyleLst";

		#region IOfficeXmlSerializable Members

		readonly List<TableStyle> _tblStyle = new List<TableStyle>();
		System.Guid _def;

		public void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(TableStyleList.xmlName))
			{
				this._def = new System.Guid(c.GetString("def"));
				this._tblStyle.AddRange(c.ReadOptionalWhile<TableStyle>("tblStyle"));
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(TableStyleList.xmlName))
			{
				// Guid.ToString() gives the hyphenated form without braces, so they are added
				// around it here.
				c.SetString("def", "{" + _def.ToString() + "}");
				c.WriteElements<TableStyle>(this._tblStyle);
			}
		}

		#endregion
	}
}
