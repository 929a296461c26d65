/*
 * Reads and writes one pivot-table data field element and keeps its attributes in private fields
 * that nothing else in the class uses. Each optional attribute gets a default on read, and
 * WriteXml passes that same default. This keeps reading and writing symmetric for every attribute.
 */
using System.Linq;
using System.Xml.Serialization;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
  internal class DataField : IOfficeXmlSerializable
  {
    string _name;
    int _fld;
    DataConsolidateFunction _subtotal;
    ShowDataAs _showDataAs;
    int _baseField;
    int _baseItem;
    /// <summary>
    /// Stays null when the numFmtId attribute is absent.
    /// </summary>
    uint? numFmtId;
    ExtensionList _extLst;

    public void ReadXml(ReadContext context)
    {
      using (ReadContext r = context.Read("dataField"))
      {
        _name = r.GetOptionalString("name");
        // fld is required and read as an unsigned value, then stored as an int.
        _fld = r.GetUIntegerAsInteger("fld");

        _subtotal = r.GetOptionalEnum<DataConsolidateFunction>("subtotal", DataConsolidateFunction.Sum);
        _showDataAs = r.GetOptionalEnum<ShowDataAs>("showDataAs", ShowDataAs.Normal);
        _baseField = r.GetOptionalInteger("baseField", -1);
        // This default must match the one passed at write time, or a value read as defaulted would
        // be written back differently.
        _baseItem = r.GetOptionalInteger("baseItem", 1048832);
        numFmtId = r.GetOptionalUInteger("numFmtId");
        _extLst = r.ReadOptionalElement<ExtensionList>("extLst");
      }
    }

    public void WriteXml(WriteContext context)
    {
      using (WriteContext w = context.Write("dataField"))
      {
        w.SetOptionalString("name", _name);
        w.SetUIntegerAsInteger("fld", _fld);

        w.SetOptionalEnum<DataConsolidateFunction>("subtotal", _subtotal, DataConsolidateFunction.Sum);
        w.SetOptionalEnum<ShowDataAs>("showDataAs", _showDataAs, ShowDataAs.Normal);
        w.SetOptionalInteger("baseField", _baseField, -1);
        w.SetOptionalInteger("baseItem", _baseItem, 1048832);
        w.SetOptionalUInteger("numFmtId", numFmtId);
        w.WriteOptionalElement(_extLst);
      }
    }
  }
}
