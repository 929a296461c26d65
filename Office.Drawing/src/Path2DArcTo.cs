using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing.Internals;

namespace Office.Drawing
{
	/// <summary>
	/// An arc of an ellipse from the current point (arcTo): the ellipse's radii, the angle the arc
	/// starts at and the angle it sweeps, angles in 60000ths of a degree. The values are kept as
	/// read, since they may name guides; drawing needs them as numbers.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.9.3</para>
	internal class Path2DArcTo : PathElement
	{
		public string WidthRadius { get; set; }

		public string HeightRadius { get; set; }

		public string StartAngle { get; set; }

		public string SwingAngle { get; set; }

		/// <summary>
		/// Where the pen stands when the arc starts; set by whoever draws the path.
		/// </summary>
		internal Point StartPoint { get; set; }

		/// <summary>
		/// The ellipse is placed so that the point at the start angle is StartPoint; the arc ends
		/// at the point at start plus swing angle.
		/// </summary>
		public override PathSegment Segment
		{
			get
			{
				double wR = EmuConverter.FromEmu(long.Parse(WidthRadius));
				double hR = EmuConverter.FromEmu(long.Parse(HeightRadius));
				double start = double.Parse(StartAngle, CultureInfo.InvariantCulture) / 60000 * Math.PI / 180;
				double swing = double.Parse(SwingAngle, CultureInfo.InvariantCulture) / 60000 * Math.PI / 180;
				Point center = new Point(StartPoint.X - wR * Math.Cos(start), StartPoint.Y - hR * Math.Sin(start));
				Point end = new Point(center.X + wR * Math.Cos(start + swing), center.Y + hR * Math.Sin(start + swing));
				return new ArcSegment(end, new Size(wR, hR), 0, Math.Abs(swing) > Math.PI,
				                      swing >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true);
			}
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var r = context.Read("arcTo"))
			{
				WidthRadius = r.GetString("wR");
				HeightRadius = r.GetString("hR");
				StartAngle = r.GetString("stAng");
				SwingAngle = r.GetString("swAng");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var w = context.Write("arcTo"))
			{
				w.SetString("wR", WidthRadius);
				w.SetString("hR", HeightRadius);
				w.SetString("stAng", StartAngle);
				w.SetString("swAng", SwingAngle);
			}
		}
	}
}
