using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A gradient fill (gradFill): the gradient stops, then a linear or path shade.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.33</para>
	public class GradientFillProperties : LineFillProperties
	{
		readonly List<GradientStop> stops = new List<GradientStop>();

		public List<GradientStop> GradientStops
		{
			get { return stops; }
		}

		public TileFlipMode Flip { get; set; }

		public bool? RotateWithShape { get; set; }

		/// <summary>
		/// The linear or path shade, or null when neither is given.
		/// </summary>
		public ShadeProperties Shade { get; set; }

		public RelativeRectangle TileRectangle { get; set; }

		/// <summary>
		/// A linear gradient along the shade's angle, or a radial one for a path shade; without a
		/// shade the gradient runs from left to right.
		/// </summary>
		internal override Brush ToBrush(ColorScheme colorScheme)
		{
			var collection = new GradientStopCollection();
			foreach (GradientStop stop in stops)
			{
				collection.Add(stop.ToGradientStop(colorScheme));
			}
			GradientBrush brush;
			if (Shade is PathShadeProperties)
			{
				brush = new RadialGradientBrush(collection);
			}
			else
			{
				var linear = Shade as LinearShadeProperties;
				brush = new LinearGradientBrush(collection, linear == null ? 0 : linear.Angle);
			}
			brush.Freeze();
			return brush;
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("gradFill"))
			{
				Flip = c.GetOptionalEnum<TileFlipMode>("flip", TileFlipMode.None);
				RotateWithShape = c.GetOptionalBoolean("rotWithShape");
				stops.Clear();
				stops.AddRange(c.ReadElements<GradientStop>("gsLst", "gs"));
				Shade = ShadeProperties.ReadShapeProperties(c);
				TileRectangle = c.ReadOptionalElementAs<RelativeRectangle>("tileRect");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("gradFill"))
			{
				c.SetOptionalEnum("flip", Flip, TileFlipMode.None);
				c.SetOptionalBoolean("rotWithShape", RotateWithShape);
				c.WriteOptionalElementList(stops, "gsLst");
				c.WriteOptionalElement(Shade);
				c.WriteOptionalElementAs(TileRectangle, "tileRect");
			}
		}
	}
}
