using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Moves the pen to a point without drawing (moveTo).
	/// </summary>
	internal class Path2DMoveTo : PathElement
	{
		private AdjPoint2D pt;

		public AdjPoint2D Point
		{
			get { return pt; }
			set { pt = value; }
		}

		public override PathSegment Segment
		{
			// An unstroked line: the pen reaches the point but nothing is drawn on the way.
			get { return new LineSegment(Point.ToPoint(), false); }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var r = context.Read("moveTo"))
			{
				Point = r.ReadElementAs<AdjPoint2D>("pt");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var w = context.Write("moveTo"))
			{
				w.WriteElementAs(Point, "pt");
			}
		}
	}
}
