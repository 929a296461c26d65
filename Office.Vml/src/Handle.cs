/*
 * Maps an unqualified h element to nine private fields and back. ReadXml copies seven string
 * attributes and the two nullable invx and invy flags. WriteXml writes the same nine attributes
 * from the fields, in the same order. Values such as position, polar and the range strings are
 * stored as text and never parsed, so they pass through exactly as read.
 */
using Office.Core.Serialization;

namespace Office.Vml
{
    internal class Handle : IOfficeXmlSerializable
    {
        private string radiusrange;
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (ReadContext s = context.Read("h"))
            {
                this.position = s.GetOptionalString("position");
                this.polar = s.GetOptionalString("polar");
                this.map = s.GetOptionalString("map");
                this.invx = s.GetOptionalBoolean("invx");
                this.invy = s.GetOptionalBoolean("invy");
                // The switch attribute goes into _switch because switch is a C# keyword and cannot
                // be a plain field name.
                this._switch = s.GetOptionalString("switch");
                this.xrange = s.GetOptionalString("xrange");
                this.yrange = s.GetOptionalString("yrange");
                this.radiusrange = s.GetOptionalString("radiusrange");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext s = context.Write("h"))
            {
                s.SetOptionalString("position", this.position);
                s.SetOptionalString("polar", this.polar);
                s.SetOptionalString("map", this.map);
                s.SetOptionalBoolean("invx", this.invx);
                s.SetOptionalBoolean("invy", this.invy);
                s.SetOptionalString("switch", this._switch);
                s.SetOptionalString("xrange", this.xrange);
                s.SetOptionalString("yrange", this.yrange);
                s.SetOptionalString("radiusrange", this.radiusrange);
            }
        }

        #endregion
        /// <summary>
        /// These fields are declared after the methods but are used by them in the same way as
        /// radiusrange.
        /// </summary>
        private string position;
        private string polar;
        private string map;
        private bool? invy;
        private bool? invx;
        private string _switch;
        private string xrange;
        private string yrange;
    }
}
