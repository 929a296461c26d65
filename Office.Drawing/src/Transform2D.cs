/*
 * Holds a shape's 2D transform from the xfrm element: rotation, horizontal and vertical flips,
 * offset, size, and the child offset and size. Rotation is kept in degrees in memory and in
 * 60000ths of a degree in XML. Offset and Size are created on first get, so they are never null to
 * callers or to WriteXml, while the child offset and size stay null when absent.
 */
using System;

namespace Office.Drawing
{
	using Office.Core.Serialization;
	using Office.Drawing.Serialization;

	public class Transform2D : IOfficeXmlSerializable
	{
		#region Properties

		public PositiveSize2D ChildSize
		{
			get { return this.chExt; }
			set { this.chExt = value; }
		}
		public Point2D ChildOffset
		{
			get { return this.chOff; }
			set { this.chOff = value; }
		}
		public PositiveSize2D Size
		{
			get
			{
				// Lazy creation means a read without an ext child still hands a default
				// PositiveSize2D to the write.
				if (this.positiveSize2D == null)
					this.positiveSize2D = new PositiveSize2D();
				return this.positiveSize2D;
			}
			set { this.positiveSize2D = value; }
		}
		public Point2D Offset
		{
			get
			{
				if (this.point2D == null)
					this.point2D = new Point2D();
				return this.point2D;
			}
			set { this.point2D = value; }
		}
		public double RotationAngle
		{
			get { return this.rot; }
			set { this.rot = value; }
		}
		public bool FlipH
		{
			get { return this.flipH; }
			set { this.flipH = value; }
		}
		public bool FlipV
		{
			get { return this.flipV; }
			set { this.flipV = value; }
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (var c = context.Read("xfrm"))
			{
				// The attribute counts 60000ths of a degree: rot 5400000 gives 90.0, and a missing
				// rot gives 0.
				this.RotationAngle = (c.GetOptionalInteger("rot", 0) / 60000.0);
				this.FlipH = c.GetOptionalBoolean("flipH", false);
				this.FlipV = c.GetOptionalBoolean("flipV", false);
				this.Offset = c.ReadOptionalElementAs<Point2D>("off");
				this.Size = c.ReadOptionalElementAs<PositiveSize2D>("ext");
				this.ChildOffset = c.ReadOptionalElementAs<Point2D>("chOff");
				this.ChildSize = c.ReadOptionalElementAs<PositiveSize2D>("chExt");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (var c = context.WriteAndSwitch("xfrm", DrawingConstants.DrawingNamespace))
			{
				// Converts back with rounding, so 90.0 becomes 5400000 and 0 is passed along with
				// the default 0.
				c.SetOptionalInteger("rot", (int)Math.Round(this.RotationAngle * 60000), 0);
				c.SetOptionalBoolean("flipH", this.FlipH, false);
				c.SetOptionalBoolean("flipV", this.FlipV, false);
				c.WriteOptionalElementAs(this.Offset, "off");
				c.WriteOptionalElementAs(this.Size, "ext");
				c.WriteOptionalElementAs(this.ChildOffset, "chOff");
				c.WriteOptionalElementAs(this.ChildSize, "chExt");
			}
		}

		#endregion

		PositiveSize2D chExt;
		Point2D chOff;
		bool flipH;
		bool flipV;
		Point2D point2D;
		PositiveSize2D positiveSize2D;
		double rot;
	}
}
