/*
 * Pairs line properties with a "lnRef" style matrix reference inside an element whose name the
 * caller gives. Both children are required, and they are read and written in the same order: first
 * the line properties, then the reference.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    internal class ThemeableLineStyle : IOfficeXmlSerializableAs
    {
        private LineProperties _ln;
        private StyleMatrixReference _lnRef;
        #region IOfficeXmlSerializableAs Members

        public void ReadXmlAs(string name, ReadContext context)
        {
            using (var rc = context.Read(name))
            {
                _ln = rc.ReadElement<LineProperties>();
                _lnRef = rc.ReadElementAs<StyleMatrixReference>("lnRef");
            }
        }

        public void WriteXmlAs(string name, WriteContext context)
        {
            using (var rc = context.Write(name))
            {
                rc.WriteElement(_ln);
                rc.WriteElementAs(_lnRef, "lnRef");
            }
        }

        #endregion
    }
}
