/*
 * Holds one boolean item of a pivot table and round-trips it as a "b" element. The element carries
 * the required v attribute, optional u, f, c and cp attributes kept in nullable or possibly null
 * fields, and any number of x children read as Index objects.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;

namespace Office.Spreadsheet.PivotTable
{

    internal class PivotTableBoolean : PivotTableValue
    {
        private readonly List<Office.Spreadsheet.Data.Index> _x=new List<Office.Spreadsheet.Data.Index>();
        internal const string xmlName = "b";
        private string _c;
        private uint? _cp;
        private bool? _f;
        private bool? _u;
        private bool _v;

        public override void ReadXml(Office.Core.Serialization.ReadContext context)
        {
            using (ReadContext reader = context.Read("b"))
            {
                _v = reader.GetBoolean("v");
                _u = reader.GetOptionalBoolean("u");
                _f = reader.GetOptionalBoolean("f");
                _c = reader.GetOptionalString("c");
                _cp = reader.GetOptionalUInteger("cp");
                // Clearing first makes a repeated read replace the earlier x entries instead of
                // appending to them.
                _x.Clear();
                _x.AddRange(reader.ReadOptionalWhile<Office.Spreadsheet.Data.Index>("x"));
            }
        }

        public override void WriteXml(Office.Core.Serialization.WriteContext context)
        {
            using (WriteContext writer = context.Write("b"))
            {
                writer.SetBoolean("v", _v);
                writer.SetOptionalBoolean("u", _u);
                writer.SetOptionalBoolean("f", _f);
                writer.SetOptionalString("c", _c);
                writer.SetOptionalUInteger("cp", _cp);
                // The x entries are written after the attributes, in the order they were read.
                writer.WriteElements(_x);
            }
        }
    }

}
