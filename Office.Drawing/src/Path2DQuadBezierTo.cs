/*
 * Represents a quadratic Bézier step of a path, stored as a "quadBezTo" element with two "pt"
 * children, and turns it into a WPF QuadraticBezierSegment.
 */
using System.Windows;
using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing 
{
    internal class Path2DQuadBezierTo : PathElement
    {
        internal const string xmlName = "quadBezTo";
        #region Member Variables
        AdjPoint2D pt1;
        AdjPoint2D pt2;
        #endregion // Member Variables
        public override PathSegment Segment
        {
            // The first point is the control point and the second is the end point; the start is
            // wherever the previous segment ended. A new stroked segment is built on every get.
            get { return new QuadraticBezierSegment(this.pt1.ToPoint(), this.pt2.ToPoint(), true); }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using(var rc  = context.Read(Path2DQuadBezierTo.xmlName))
            {
                this.pt1 = rc.ReadElementAs<AdjPoint2D>("pt");
                this.pt2 = rc.ReadElementAs<AdjPoint2D>("pt");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using(var rc = context.Write(Path2DQuadBezierTo.xmlName))
            {
                rc.WriteElementAs(this.pt1, "pt");
                rc.WriteElementAs(this.pt2, "pt");
            }
        }
    }
}
