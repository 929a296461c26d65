/*
 * Reads and writes an xmlColumnPr element, keeping its map id, xpath, denormalized flag,
 * XmlDataType and optional extension list. They are written back in the same order they were read.
 */
using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class XmlColumnProperties : IOfficeXmlSerializable
    {
        private ExtensionList _extLst;
        private int _mapId;
        private string _xpath;
        private bool _denormalized;
        private XmlDataType _xmlDataType;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            // mapId, xpath and xmlDataType are required attributes. denormalized defaults to false
            // and is left out on write when false.
            using (var c = context.Read("xmlColumnPr"))
            {
                _mapId = c.GetUIntegerAsInteger("mapId");
                _xpath = c.GetString("xpath");
                _denormalized = c.GetOptionalBoolean("denormalized", false);
                _xmlDataType = c.GetEnum<XmlDataType>("xmlDataType");
                // The extension list is optional and stays null when no extLst element follows.
                _extLst = c.ReadOptionalElement<ExtensionList>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("xmlColumnPr"))
            {
                c.SetUIntegerAsInteger("mapId", _mapId);
                c.SetString("xpath", _xpath);
                c.SetOptionalBoolean("denormalized", _denormalized, false);
                c.SetEnum<XmlDataType>("xmlDataType", _xmlDataType);
                c.WriteOptionalElement(_extLst);
            }
        }
    }
}
