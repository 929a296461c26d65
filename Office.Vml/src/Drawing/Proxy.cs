/*
 * Reads and writes a proxy element with four optional attributes. Start, end and idref are kept as
 * raw strings, and connectloc is a nullable integer. The element name is unqualified, unlike the
 * namespaced names that Diagram and Lock use, and the writer emits the attributes in the order the
 * reader takes them.
 */
using Office.Core.Serialization;

namespace Office.Vml.Drawing
{
    internal class Proxy : IOfficeXmlSerializable
    {
        private string _start;
        private string _end;
        private string idref;
        private int? connectloc;
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (ReadContext s = context.Read("proxy"))
            {
                this._start = s.GetOptionalString("start");
                this._end = s.GetOptionalString("end");
                this.idref = s.GetOptionalString("idref");
                this.connectloc = s.GetOptionalInteger("connectloc");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext s = context.Write("proxy"))
            {
                s.SetOptionalString("start", this._start);
                s.SetOptionalString("end", this._end);
                s.SetOptionalString("idref", this.idref);
                s.SetOptionalInteger("connectloc", this.connectloc);
            }
        }

        #endregion
    }
}
