/*
 * Holds a number format code and a source-linked flag, read from and written to the attributes of
 * a "numFmt" element. formatCode is read with the plain getter, while sourceLinked is optional and
 * defaults to false. The interface is implemented explicitly, so ReadXml and WriteXml are
 * reachable only through IOfficeXmlSerializable. Its setters raise no notifications.
 */
using System.Text;
using Office.Core.Serialization;

namespace Office.Chart
{
    public class ChartFormat : IOfficeXmlSerializable
    {

        string formatCode;

        public string FormatCode
        {
            get { return formatCode; }
            set { formatCode = value; }
        }
        bool sourceLinked;

        public bool SourceLinked
        {
            get { return sourceLinked; }
            set { sourceLinked = value; }
        }
        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext r = context.Read("numFmt"))
            {
                FormatCode = r.GetString("formatCode");
                SourceLinked = r.GetOptionalBoolean("sourceLinked", false);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext w = context.Write("numFmt"))
            {
                w.SetString("formatCode", FormatCode);
                w.SetOptionalBoolean("sourceLinked", SourceLinked, false);
            }

        }

        #endregion
    }
}
