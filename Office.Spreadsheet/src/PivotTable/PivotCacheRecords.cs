using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// The cached rows of a pivot cache: each record holds one value per cache field, given
	/// directly or as an index (x) into the field's shared items.
	/// </summary>
	internal class PivotCacheRecords : IOfficeXmlSerializable
	{
		private readonly List<List<IOfficeXmlSerializable>> _records = new List<List<IOfficeXmlSerializable>>();

		public List<List<IOfficeXmlSerializable>> Records
		{
			get { return _records; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("pivotCacheRecords"))
			{
				_records.Clear();
				while (c.ReaderLocalName == "r")
				{
					List<IOfficeXmlSerializable> record = new List<IOfficeXmlSerializable>();
					using (ReadContext r = c.Read("r"))
					{
						while (r.ReaderLocalName != null)
						{
							if (r.ReaderLocalName == "x")
								record.Add(r.ReadElement<Index>());
							else
								record.Add(PivotTableValue.Read(r));
						}
					}
					_records.Add(record);
				}
				c.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("pivotCacheRecords"))
			{
				c.SetInteger("count", _records.Count);
				foreach (List<IOfficeXmlSerializable> record in _records)
				{
					using (WriteContext r = c.Write("r"))
					{
						foreach (IOfficeXmlSerializable value in record)
							r.WriteElement(value);
					}
				}
			}
		}
	}
}
