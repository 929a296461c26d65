/*
 * Reads and writes a VML curve element. Its four point attributes are carried through without
 * being parsed, and everything else in the element goes to the base class's shared shape content
 * methods, with attributes handled before content in both directions.
 */
using Office.Core.Serialization;
using Office.Drawing;
using Office.Vml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// Curve element whose endpoint and control point attributes are kept as unparsed strings.
    /// </summary>
    class Curve :ShapeBase
    {
        internal const string xmlName = "curve";

        string _from;
        string _control1;
        string _control2;
        string _to;

        public override void ReadXml(ReadContext context)
        {
            using( var rc = context.Read(VmlConstants.VmlNamespace + "curve") )
            {
				_from = rc.GetOptionalString("from");
				_control1 = rc.GetOptionalString("control1");
				_control2 = rc.GetOptionalString("control2");
				_to = rc.GetOptionalString("to");
				// The curve's own attributes are taken before the shared content is read, the same
				// order in which WriteXml emits them.
				this.ReadXmlContent(rc);
            }
        }

        public override void WriteXml( Core.Serialization.WriteContext context )
        {
            using( var wc = context.Write( VmlConstants.VmlNamespace + "curve" ))
            {
				// The attributes are written back in the order they were read.
				wc.SetOptionalString("from", _from);
				wc.SetOptionalString("control1", _control1);
				wc.SetOptionalString("control2", _control2);
				wc.SetOptionalString("to", _to);
				this.WriteXmlContent(wc);
            }
        }
    }
}
