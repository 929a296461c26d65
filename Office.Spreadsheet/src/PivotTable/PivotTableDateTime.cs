/*
 * Holds one date-time item of a pivot table and round-trips it as a "d" element. It has the same
 * optional u, f, c and cp attributes and x Index children as the boolean item. The v attribute is
 * text, converted by XmlConvert in Utc mode on both read and write.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;

namespace Office.Spreadsheet.PivotTable
{

    internal class PivotTableDateTime : PivotTableValue
    {
        private readonly List<Office.Spreadsheet.Data.Index> _x = new List<Office.Spreadsheet.Data.Index>();
        internal const string xmlName = "d";
        private string _c;
        private uint? _cp;
        private bool? _f;
        private bool? _u;
        private DateTime _v;

        public override void ReadXml(Office.Core.Serialization.ReadContext context)
        {
            using(ReadContext reader = context.Read("d"))
            {
                // Utc mode converts the parsed time to UTC, so a value written with an offset
                // comes back as the matching UTC instant.
                _v = XmlConvert.ToDateTime(reader.GetString("v"), XmlDateTimeSerializationMode.Utc);
                _u = reader.GetOptionalBoolean("u");
                _f = reader.GetOptionalBoolean("f");
                _c = reader.GetOptionalString("c");
                _cp = reader.GetOptionalUInteger("cp");
                _x.AddRange(reader.ReadOptionalWhile<Office.Spreadsheet.Data.Index>("x"));
            }
        }

        public override void WriteXml(Office.Core.Serialization.WriteContext context)
        {
            using(WriteContext writer = context.Write("d"))
            {
                writer.SetString("v", XmlConvert.ToString(_v, XmlDateTimeSerializationMode.Utc));
                writer.SetOptionalBoolean("u", _u);
                writer.SetOptionalBoolean("f", _f);
                writer.SetOptionalString("c", _c);
                writer.SetOptionalUInteger("cp", _cp);
                writer.WriteElements(_x);
            }
        }
    }

}
