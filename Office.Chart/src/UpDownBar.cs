/*
 * Holds optional shape properties for a bar element whose name the caller supplies, so one class
 * can read and write differently named elements. Only the spPr child is read and written inside
 * that element.
 */
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    public class UpDownBar : IOfficeXmlSerializableAs
    {
        ShapeProperties _spPr;

        #region IOfficeXmlSerializableAs Members

        public void ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext r = context.Read(name))
            {
                _spPr = r.ReadOptionalElement<ShapeProperties>("spPr");
            }
        }

        public void WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext w = context.Write(name))
            {
                w.WriteOptionalElement(_spPr);
            }
        }

        #endregion
    }
}
