/*
 * Reads and writes one chartFormat XML element of a pivot table. The element holds chart and
 * format as unsigned integers, an optional series flag that defaults to false, and an optional
 * pivotArea child. ReadXml and WriteXml visit these fields in the same order.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	internal class ChartFormat : IOfficeXmlSerializable
	{
		const string xmlName = "chartFormat";

		int _chart;
		int _format;
		PivotArea _pivotArea;
		bool _series;

		public void ReadXml(ReadContext context)
		{
			using (var getter = context.Read(xmlName))
			{
				_chart = getter.GetUIntegerAsInteger("chart");
				_format = getter.GetUIntegerAsInteger("format");
				_series = getter.GetOptionalBoolean("series", false);
				_pivotArea = getter.ReadOptionalElement<PivotArea>("pivotArea");
			}
		}
		public void WriteXml(WriteContext context)
		{
			using (var setter = context.Write(xmlName))
			{
				setter.SetUIntegerAsInteger("chart", _chart);
				setter.SetUIntegerAsInteger("format", _format);
				setter.SetOptionalBoolean("series", _series, false);
				setter.WriteOptionalElement(_pivotArea);
			}
		}
	}
}
