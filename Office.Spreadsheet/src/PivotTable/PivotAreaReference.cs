/*
 * Reads and writes one pivot area "reference" element. The element carries an optional field and
 * count, a set of boolean flags, a run of x children and an optional extLst. ReadXml and WriteXml
 * use the same attribute names, defaults and child order, so writing an object that was read gives
 * back the same fields. ReadXml overwrites every field, and the x list is cleared before it is
 * refilled.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Data;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    internal class PivotAreaReference : IOfficeXmlSerializable
    {
        /// <summary>
        /// The element name is shared by ReadXml and WriteXml, so both sides agree on the tag.
        /// </summary>
        private const string xmlName = "reference";
        /// <summary>
        /// Readonly, so ReadXml refills this one list in place. WriteXml emits the items in list
        /// order.
        /// </summary>
        private readonly List<Index> _x = new List<Index>();
        /// <summary>
        /// This is the only flag that starts as true. The field initializer matches the default
        /// that ReadXml and WriteXml pass for it.
        /// </summary>
        private bool _selected = true;
        private bool _avgSubtotal;
        private bool _byPosition;
        /// <summary>
        /// Null means the attribute is absent. The value is passed as is to SetOptionalUInteger on
        /// write.
        /// </summary>
        private uint? _count;
        private bool _countASubtotal;
        private bool _countSubtotal;
        private bool _defaultSubtotal;
        private ExtensionList _extLst;
        private uint? _field;
        private bool _maxSubtotal;
        private bool _minSubtotal;
        private bool _productSubtotal;
        private bool _relative;
        private bool _stdDevPSubtotal;
        private bool _stdDevSubtotal;
        private bool _sumSubtotal;
        private bool _varPSubtotal;
        private bool _varSubtotal;

        public void ReadXml(ReadContext context)
        {
            using (ReadContext readContext = context.Read(xmlName))
            {
                _field = readContext.GetOptionalUInteger("field");
                _count = readContext.GetOptionalUInteger("count");
                // A missing selected attribute yields true, unlike the other flags, which fall
                // back to false.
                _selected = readContext.GetOptionalBoolean("selected", true);
                _byPosition = readContext.GetOptionalBoolean("byPosition", false);
                _relative = readContext.GetOptionalBoolean("relative", false);
                _defaultSubtotal = readContext.GetOptionalBoolean("defaultSubtotal", false);
                _sumSubtotal = readContext.GetOptionalBoolean("sumSubtotal", false);
                _countASubtotal = readContext.GetOptionalBoolean("countASubtotal", false);
                _avgSubtotal = readContext.GetOptionalBoolean("avgSubtotal", false);
                _maxSubtotal = readContext.GetOptionalBoolean("maxSubtotal", false);
                _minSubtotal = readContext.GetOptionalBoolean("minSubtotal", false);
                _productSubtotal = readContext.GetOptionalBoolean("productSubtotal", false);
                _countSubtotal = readContext.GetOptionalBoolean("countSubtotal", false);
                _stdDevSubtotal = readContext.GetOptionalBoolean("stdDevSubtotal", false);
                _stdDevPSubtotal = readContext.GetOptionalBoolean("stdDevPSubtotal", false);
                _varSubtotal = readContext.GetOptionalBoolean("varSubtotal", false);
                _varPSubtotal = readContext.GetOptionalBoolean("varPSubtotal", false);
                // Clearing first means a second ReadXml on the same object replaces the x items
                // instead of appending to them.
                _x.Clear();
                _x.AddRange(readContext.ReadOptionalWhile<Index>("x"));
                // extLst is read after the x children, matching the order in which WriteXml writes
                // them.
                _extLst = readContext.ReadOptionalElement<ExtensionList>("extLst");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext writeContext = context.Write(xmlName))
            {
                // Each attribute uses the same name and default as in ReadXml, so a read after a
                // write restores the value.
                writeContext.SetOptionalUInteger("field", _field);
                writeContext.SetOptionalUInteger("count", _count);
                writeContext.SetOptionalBoolean("selected", _selected, true);
                writeContext.SetOptionalBoolean("byPosition", _byPosition, false);
                writeContext.SetOptionalBoolean("relative", _relative, false);
                writeContext.SetOptionalBoolean("defaultSubtotal", _defaultSubtotal, false);
                writeContext.SetOptionalBoolean("sumSubtotal", _sumSubtotal, false);
                writeContext.SetOptionalBoolean("countASubtotal", _countASubtotal, false);
                writeContext.SetOptionalBoolean("avgSubtotal", _avgSubtotal, false);
                writeContext.SetOptionalBoolean("maxSubtotal", _maxSubtotal, false);
                writeContext.SetOptionalBoolean("minSubtotal", _minSubtotal, false);
                writeContext.SetOptionalBoolean("productSubtotal", _productSubtotal, false);
                writeContext.SetOptionalBoolean("countSubtotal", _countSubtotal, false);
                writeContext.SetOptionalBoolean("stdDevSubtotal", _stdDevSubtotal, false);
                writeContext.SetOptionalBoolean("stdDevPSubtotal", _stdDevPSubtotal, false);
                writeContext.SetOptionalBoolean("varSubtotal", _varSubtotal, false);
                writeContext.SetOptionalBoolean("varPSubtotal", _varPSubtotal, false);
                // Children are written after all attributes, with x before extLst, as ReadXml
                // expects.
                writeContext.WriteElements(_x);
                writeContext.WriteOptionalElement(_extLst);
            }
        }
    }
}
