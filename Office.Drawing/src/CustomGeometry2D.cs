using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A geometry drawn from its own paths (custGeom), with its adjust values and guides. Handles
	/// (ahLst), connection sites (cxnLst) and the text rectangle (rect) are not kept.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.9.8</para>
	public class CustomGeometry2D : Geometry
	{
		ObservableCollection<GeometryGuide> avLst;
		ObservableCollection<GeometryGuide> gdLst;
		readonly List<Path2D> paths = new List<Path2D>();

		public ObservableCollection<GeometryGuide> AdjustValueList
		{
			get
			{
				if (avLst == null)
					avLst = new ObservableCollection<GeometryGuide>();
				return avLst;
			}
			set { avLst = value; }
		}

		public ObservableCollection<GeometryGuide> GuideList
		{
			get
			{
				if (gdLst == null)
					gdLst = new ObservableCollection<GeometryGuide>();
				return gdLst;
			}
			set { gdLst = value; }
		}

		internal List<Path2D> Paths
		{
			get { return paths; }
		}

		/// <summary>
		/// One figure for each moveTo; the points must be plain numbers in EMU, as AdjPoint2D
		/// requires.
		/// </summary>
		public override System.Windows.Media.Geometry WPFGeometry
		{
			get
			{
				var geometry = new PathGeometry();
				foreach (Path2D path in paths)
				{
					PathFigure figure = null;
					Point current = new Point();
					foreach (PathElement element in path.Elements)
					{
						if (element is Path2DMoveTo)
						{
							current = ((Path2DMoveTo)element).Point.ToPoint();
							figure = null;
							continue;
						}
						if (figure == null)
						{
							figure = new PathFigure { StartPoint = current, IsFilled = path.Fill != "none" };
							geometry.Figures.Add(figure);
						}
						if (element is Path2DClose)
						{
							figure.IsClosed = true;
							current = figure.StartPoint;
							figure = null;
							continue;
						}
						var arc = element as Path2DArcTo;
						if (arc != null)
						{
							arc.StartPoint = current;
						}
						PathSegment segment = element.Segment;
						figure.Segments.Add(segment);
						current = EndPoint(segment, current);
					}
				}
				return geometry;
			}
		}

		static Point EndPoint(PathSegment segment, Point current)
		{
			if (segment is LineSegment) return ((LineSegment)segment).Point;
			if (segment is BezierSegment) return ((BezierSegment)segment).Point3;
			if (segment is QuadraticBezierSegment) return ((QuadraticBezierSegment)segment).Point2;
			if (segment is ArcSegment) return ((ArcSegment)segment).Point;
			return current;
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var c = context.Read("custGeom"))
			{
				avLst = c.ReadOptionalCollection<GeometryGuide>("avLst", "gd");
				gdLst = c.ReadOptionalCollection<GeometryGuide>("gdLst", "gd");
				c.WarnIf("ahLst", "cxnLst", "rect");
				paths.Clear();
				paths.AddRange(c.ReadElements<Path2D>("pathLst", "path"));
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var c = context.Write("custGeom"))
			{
				c.WriteOptionalElementList(avLst, "avLst");
				c.WriteOptionalElementList(gdLst, "gdLst");
				c.WriteOptionalElementList(paths, "pathLst", true);
			}
		}
	}

	/// <summary>
	/// One path of a custom geometry (path): its size, how it is filled and stroked, and its
	/// steps.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.9.15</para>
	internal class Path2D : IOfficeXmlSerializable
	{
		readonly List<PathElement> elements = new List<PathElement>();
		string fill = "norm";
		bool stroke = true;
		bool extrusionOk = true;

		public List<PathElement> Elements
		{
			get { return elements; }
		}

		public long Width { get; set; }

		public long Height { get; set; }

		/// <summary>
		/// The fill mode as written: "none", "norm", "lighten", "lightenLess", "darken" or
		/// "darkenLess".
		/// </summary>
		public string Fill
		{
			get { return fill; }
			set { fill = value; }
		}

		public bool Stroke
		{
			get { return stroke; }
			set { stroke = value; }
		}

		public bool ExtrusionOk
		{
			get { return extrusionOk; }
			set { extrusionOk = value; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (var c = context.Read("path"))
			{
				Width = c.GetOptionalInteger64("w", 0L);
				Height = c.GetOptionalInteger64("h", 0L);
				Fill = c.GetOptionalString("fill") ?? "norm";
				Stroke = c.GetOptionalBoolean("stroke", true);
				ExtrusionOk = c.GetOptionalBoolean("extrusionOk", true);
				elements.Clear();
				PathElement element;
				while ((element = PathElement.ReadPathElement(c)) != null)
				{
					elements.Add(element);
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (var c = context.Write("path"))
			{
				c.SetOptionalInteger64("w", Width, 0L);
				c.SetOptionalInteger64("h", Height, 0L);
				c.SetOptionalString("fill", Fill, "norm");
				c.SetOptionalBoolean("stroke", Stroke, true);
				c.SetOptionalBoolean("extrusionOk", ExtrusionOk, true);
				foreach (PathElement element in elements)
				{
					c.WriteElement(element);
				}
			}
		}
	}
}
