/*
 * Abstract base for path commands: each subclass supplies a WPF PathSegment, and the explicit
 * serializer methods forward to internal abstract core methods. The static ReadPathElement checks
 * the current element's local name against six names. For a match it builds the corresponding
 * Path2D subclass and lets that object read itself.
 */
using System.Windows;
using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public abstract class PathElement : IOfficeXmlSerializable
	{
		#region Properties
		/// <summary>
		/// Each subclass turns its own data into a WPF segment through this property.
		/// </summary>
		public abstract PathSegment Segment { get; }
		#endregion

		#region Methods
		#endregion

		#region operators

		#endregion operators

		#region Protected methods
		#endregion

		#region IOfficeXmlSerializable Members
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteXmlCore(context);
		}

		#region Abstract methods
		internal abstract void ReadXmlCore(ReadContext context);
		internal abstract void WriteXmlCore(WriteContext context);
		#endregion
		#endregion

		internal static PathElement ReadPathElement(ReadContext c)
		{
			switch (c.ReaderLocalName)
			{
				case "moveTo":
					Path2DMoveTo moveTo = new Path2DMoveTo();
					moveTo.ReadXmlCore(c);
					return moveTo;
				case "lnTo":
					Path2DLineTo lineTo = new Path2DLineTo();
					lineTo.ReadXmlCore(c);
					return lineTo;
				case "close":
					Path2DClose close = new Path2DClose();
					close.ReadXmlCore(c);
					return close;
				case "cubicBezTo":
					Path2DCubicBezierTo cubicBezier = new Path2DCubicBezierTo();
					cubicBezier.ReadXmlCore(c);
					return cubicBezier;
				case "arcTo":
					Path2DArcTo arcTo = new Path2DArcTo();
					arcTo.ReadXmlCore(c);
					return arcTo;
				case "quadBezTo":
					Path2DQuadBezierTo quadBezierTo = new Path2DQuadBezierTo();
					quadBezierTo.ReadXmlCore(c);
					return quadBezierTo;
				default:
					// Any unmatched local name returns null, and nothing is read.
					return null;
			}
		}
	}
}
