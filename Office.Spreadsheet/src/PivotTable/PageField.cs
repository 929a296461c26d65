/*
 * Reads and writes one pageField element of a pivot table. fld is a required attribute; item,
 * hier, name and cap are optional ones kept in nullable or reference fields; extLst is an optional
 * child element. ReadXml and WriteXml use the same names in the same order.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    /// <summary>
    /// Represents a report filter field saved to the workbook.
    /// </summary>
    internal class PageField : IOfficeXmlSerializable
    {
        /// <summary>
        /// Element name shared by ReadXml and WriteXml, so changing it changes both reading and
        /// writing.
        /// </summary>
        private const string xmlName = "pageField";
        #region Fields
        private int _fld;
        private uint? _item;
        private int? _hier;
        private string _name;
        private string _cap;
        private ExtensionList _extLst;
        #endregion Fields

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(xmlName))
            {
                _fld = c.GetInteger("fld");
                _item = c.GetOptionalUInteger("item");
                _hier = c.GetOptionalInteger("hier");
                _name = c.GetOptionalString("name");
                _cap = c.GetOptionalString("cap");
                _extLst = c.ReadOptionalElement<ExtensionList>("extLst");
            }
        }


        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(xmlName))
            {
                c.SetInteger("fld", _fld);
                c.SetOptionalUInteger("item", _item);
                c.SetOptionalInteger("hier", _hier);
                c.SetOptionalString("name", _name);
                c.SetOptionalString("cap", _cap);
                c.WriteOptionalElement(_extLst);
            }
        }


    }
}
