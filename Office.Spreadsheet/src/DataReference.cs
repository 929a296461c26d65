/*
 * Keeps the optional ref, name and sheet attributes of a dataRef element so that they can be read
 * and written back unchanged.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents a reference to external data.
    /// </summary>
    public class DataReference : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (context = context.Read("dataRef"))
            {
                // Each value is null when its attribute is absent; no default is applied, and
                // WriteXml passes the stored values straight back.
                _ref = context.GetOptionalString("ref");
                _name = context.GetOptionalString("name");
                _sheet = context.GetOptionalString("sheet");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (context = context.Write("dataRef"))
            {
                context.SetOptionalString("ref", _ref);
                context.SetOptionalString("name", _name);
                context.SetOptionalString("sheet", _sheet);
            }
        }
        #endregion

        string _ref;
        string _name;
        string _sheet;
    }
}
