/*
 * Holds a name and a formula string and serializes them as the "name" and "fmla" attributes of a
 * "gd" element. Both attributes are read and written through the optional string calls, so either
 * one may be absent in the XML. The serialization methods are explicit IOfficeXmlSerializable
 * members and touch only these two fields.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class GeometryGuide : IOfficeXmlSerializable
    {
        private string fmla;
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Formula
        {
            get { return fmla; }
            set { fmla = value; }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var c = context.Read("gd"))
            {
                this.Name = c.GetOptionalString("name");
                this.Formula = c.GetOptionalString("fmla");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("gd"))
            {
                c.SetOptionalString("name", this.Name);
                c.SetOptionalString("fmla", this.Formula);
            }
        }
    }
}
