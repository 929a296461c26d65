/*
 * Keeps a pivot source's name, format id and extension lists, and reads and writes them inside
 * "pivotSource" in the order name, fmtId, extLst. Name and fmtId use the non-optional readers. Any
 * number of consecutive extLst elements is allowed, and the list is cleared before it is refilled
 * so a second read does not pile up entries.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
    class PivotSource : IOfficeXmlSerializable
    {
        string _name;

        int _fmtId;
        readonly List<ExtensionList> _extLst = new List<ExtensionList>();

        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (ReadContext r = context.Read("pivotSource"))
            {
                _name = r.ReadElementString("name");
                _fmtId = r.ReadElementIntegerAttribute("fmtId");
                _extLst.Clear();
                _extLst.AddRange(r.ReadOptionalWhile<ExtensionList>("extLst"));
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext w = context.Write("pivotSource"))
            {
                w.WriteElementString("name", _name);
                w.WriteElementIntegerAttribute("fmtId", _fmtId);
                w.WriteElements(_extLst);
            }
        }

        #endregion
    }
}
