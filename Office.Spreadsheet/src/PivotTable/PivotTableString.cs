/*
 * Reads and writes a pivot table string item stored as an "s" element. ReadXml copies each
 * attribute into its own field, then reads the tpls child elements and after them the x child
 * elements into lists. WriteXml writes the same attributes with the same defaults, then writes the
 * two lists in the same order, so a read followed by a write keeps the element's layout.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Office.Spreadsheet.PivotTable
{
    internal class PivotTableString : PivotTableValue
    {
        /// <summary>
        /// ReadXml fills these lists with AddRange, which appends to whatever they already hold.
        /// </summary>
        private readonly List<Tuples> _tpls = new List<Tuples>();
        private readonly List<Office.Spreadsheet.Data.Index> _x = new List<Office.Spreadsheet.Data.Index>();
        internal const string xmlName = "s";

        private string _v;
        private bool? _u;
        private bool? _f;
        private string _c;
        private uint? _cp;
        private uint? _in;
        private string _bc;
        private string _fc;
        bool _i;
        bool _un;
        bool _st;
        bool _b;
        public override void ReadXml(Core.Serialization.ReadContext context)
        {
            using (var reader = context.Read(xmlName))
            {
                // Only v is read with GetString; every other attribute is read as optional.
                _v = reader.GetString("v");
                // The nullable fields let an absent attribute be told apart from one that was set.
                _u = reader.GetOptionalBoolean("u");
                _f = reader.GetOptionalBoolean("f");
                _c = reader.GetOptionalString("c");
                _cp = reader.GetOptionalUInteger("cp");
                _in = reader.GetOptionalUInteger("in");
                _bc = reader.GetOptionalString("bc");
                _fc = reader.GetOptionalString("fc");
                // These defaults of false are the same ones passed to the writer below.
                _i = reader.GetOptionalBoolean("i", false);
                _un = reader.GetOptionalBoolean("un", false);
                _st = reader.GetOptionalBoolean("st", false);
                _b = reader.GetOptionalBoolean("b", false);

                // All tpls children are read before any x children, and WriteXml writes them back
                // in that order.
                _tpls.AddRange(reader.ReadOptionalWhile<Tuples>("tpls"));
                _x.AddRange(reader.ReadOptionalWhile<Data.Index>("x"));
            }
        }

        public override void WriteXml(Core.Serialization.WriteContext context)
        {
            using (var writer = context.Write(xmlName))
            {
                writer.SetString("v", _v);
                writer.SetOptionalBoolean("u", _u);
                writer.SetOptionalBoolean("f", _f);
                writer.SetOptionalString("c", _c);
                writer.SetOptionalUInteger("cp", _cp);
                writer.SetOptionalUInteger("in", _in);
                writer.SetOptionalString("bc", _bc);
                writer.SetOptionalString("fc", _fc);
                writer.SetOptionalBoolean("i", _i, false);
                writer.SetOptionalBoolean("un", _un, false);
                writer.SetOptionalBoolean("st", _st, false);
                writer.SetOptionalBoolean("b", _b, false);

                // The child elements come after every attribute is set, following the same order
                // as the read.
                writer.WriteElements(_tpls);
                writer.WriteElements(_x);
            }
        }
    }
}
