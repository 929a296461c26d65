/*
 * Numeric pivot table item stored as an n element. ReadXml loads the required value v, then
 * optional attributes, then repeated tpls and x child elements, and WriteXml writes them back in
 * the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;

namespace Office.Spreadsheet.PivotTable
{
    internal class PivotTableNumber : PivotTableValue
    {
        internal new const string xmlName = "n";
        #region Fields
        private readonly List<Tuples> _tpls = new List<Tuples>();
        private readonly List<Index> _x = new List<Index>();
        private bool _b;
        private string _bc;
        private string _c;
        private uint? _cp;
        private bool? _f;
        private string _fc;
        private bool _i;
        private uint? _in;
        private bool _st;
        private bool? _u;
        private bool _un;
        private double _v;


        #endregion Fields
        public override void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(Office.Spreadsheet.PivotTable.PivotTableNumber.xmlName))
            {
                _v = c.GetDouble("v");
                // u and f are nullable, so an absent attribute stays distinct from false.
                _u = c.GetOptionalBoolean("u");
                _f = c.GetOptionalBoolean("f");
                _c = c.GetOptionalString("c");
                _cp = c.GetOptionalUInteger("cp");
                _in = c.GetOptionalUInteger("in");
                _bc = c.GetOptionalString("bc");
                _fc = c.GetOptionalString("fc");
                // These four flags instead fall back to false when absent, and the write side
                // passes the same false default.
                _i = c.GetOptionalBoolean("i", false);
                _un = c.GetOptionalBoolean("un", false);
                _st = c.GetOptionalBoolean("st", false);
                _b = c.GetOptionalBoolean("b", false);
                // All tpls children are read before any x children, matching the order WriteXml
                // writes them.
                _tpls.AddRange(c.ReadOptionalWhile<Tuples>("tpls"));
                _x.AddRange(c.ReadOptionalWhile<Index>("x"));
            }
        }

        public override void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(Office.Spreadsheet.PivotTable.PivotTableNumber.xmlName))
            {
                // The round-trip R format with the invariant culture writes text that parses back
                // to the exact same double on any machine, with a dot as decimal mark, so 1.5 is
                // written as 1.5 even where the comma is used.
                c.SetString("v", _v.ToString("R", CultureInfo.InvariantCulture));
                c.SetOptionalBoolean("u", _u);
                c.SetOptionalBoolean("f", _f);
                c.SetOptionalString("c", _c);
                c.SetOptionalUInteger("cp", _cp);
                c.SetOptionalUInteger("in", _in);
                c.SetOptionalString("bc", _bc);
                c.SetOptionalString("fc", _fc);
                c.SetOptionalBoolean("i", _i, false);
                c.SetOptionalBoolean("un", _un, false);
                c.SetOptionalBoolean("st", _st, false);
                c.SetOptionalBoolean("b", _b, false);
                c.WriteElements(_tpls);
                c.WriteElements(_x);
            }
        }
    }
}
