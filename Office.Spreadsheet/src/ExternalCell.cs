/*
 * Holds one cell as four optional parts: a reference string, a type, a value-metadata number and a
 * raw value string. ReadXml and WriteXml map these to a cell element with r, t and vm attributes
 * and a v child. Value turns the raw text into a typed object according to Type.
 */
using System;
using Office.Core.Serialization;
using Core = Office.Core;

using System.Globalization;

namespace Office.Spreadsheet
{
    internal class ExternalCell : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (ReadContext cellContext = context.Read("cell"))
            {
                Ref = cellContext.GetOptionalString("r");
                Type = cellContext.GetOptionalEnum<CellType>("t");
                // This uses the same default of 0 that WriteXml passes for vm.
                ValueMetadata = cellContext.GetOptionalUInteger("vm", 0);
                RawValue = cellContext.ReadOptionalElementString("v");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext cellContext = context.Write("cell"))
            {
                cellContext.SetOptionalString("r", Ref);
                cellContext.SetOptionalEnum<CellType>("t", Type);
                cellContext.SetOptionalUInteger("vm", ValueMetadata, 0);
                cellContext.WriteOptionalElementString("v", RawValue);
            }
        }

        #endregion

        private string _v;
        public string RawValue
        {
            get { return _v; }
            set { _v = value; }
        }

        public object Value
        {
            get
            {
                // With no type, the raw string, or null, is returned as it is. Value keeps no
                // cache and is recomputed from Type and RawValue on every read.
                if (Type == null)
                    return RawValue;

                switch (Type.Value)
                {
                    case CellType.Boolean:
                        return Cell.GetBooleanValue(RawValue);
                    case CellType.Error:
                        return Error.Parse(RawValue);
                    case CellType.FormulaString:
                        return RawValue;
                    case CellType.InlineString:
                        return RawValue;
                    case CellType.Number:
                        // The invariant culture means stored text such as 1.5 parses the same
                        // whatever the current culture's decimal separator. Null or non-numeric
                        // text makes Double.Parse throw.
                        return Double.Parse(RawValue, CultureInfo.InvariantCulture);
                    case CellType.SharedString:
                        throw new NotImplementedException();
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        private string _r;
        public string Ref
        {
            get { return _r; }
            set { _r = value; }
        }

        private CellType? _t;
        public CellType? Type
        {
            get { return _t; }
            set { _t = value; }
        }

        /// <summary>
        /// A new instance starts at 0, the same default the XML read and write use.
        /// </summary>
        private uint _vm;
        public uint ValueMetadata
        {
            get { return _vm; }
            set { _vm = value; }
        }
    }
}
