/*
 * One line-to step of a drawing path. The lnTo element wraps a single pt point, and Segment turns
 * it into a stroked WPF LineSegment ending at that point, converted from EMU.
 */
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class Path2DLineTo : PathElement
	{
		private AdjPoint2D pt;

		public AdjPoint2D Point
		{
			get { return pt; }
			set { pt = value; }
		}

		public override PathSegment Segment
		{
			get { return new LineSegment(Point.ToPoint(), true); }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var r = context.Read("lnTo"))
			{
				Point = r.ReadElementAs<AdjPoint2D>("pt");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var w = context.Write("lnTo"))
			{
				w.WriteElementAs(Point, "pt");
			}
		}
	}
}
