using System;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart {
	/// <summary>
	/// Represents a built-in chart style.
	/// </summary>
	public class ChartStyle : IOfficeXmlSerializable {

		private int _index;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartStyle"/> class.
		/// </summary>
		public ChartStyle()
			: this(2)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartStyle"/> class.
		/// </summary>
		/// <param name="index">The one-based index of the style to use.</param>
		public ChartStyle(int index) {
			// Valid indexes run from 1 to 48; the parameterless constructor picks style 2.
			if (index < 1 || index > 48)
				throw new ArgumentException("index");

			_index = index;
		}

		/// <summary>
		/// Gets the color of the chart axis.
		/// </summary>
		/// <value>The color of the chart axis.</value>
		public ColorBase AxisColor {
			get {
				// Styles 1 to 32 draw axes in Text1 and styles 33 to 48 in Text2; major grid lines
				// follow the same split.
				if (Index <= 32)
					return new ThemeColor(SchemeColorValue.Text1);
				else
					return new ThemeColor(SchemeColorValue.Text2);
			}
		}

		/// <summary>
		/// Gets the color of the chart's major grid lines.
		/// </summary>
		/// <value>The color of the chart's major grid lines.</value>
		public ColorBase MajorGridLineColor {
			get {
				return AxisColor;
			}
		}

		/// <summary>
		/// Gets the color of the chart's minor grid lines.
		/// </summary>
		/// <value>The color of the chart's minor grid lines.</value>
		public ColorBase MinorGridLineColor {
			get {
				// Minor grid lines use Text1 with a 0.5 modifier for every style index.
				return new ThemeColor(SchemeColorValue.Text1, 0.5);
			}
		}

		/// <summary>
		/// Gets the fill color of the chart area.
		/// </summary>
		/// <value>The fill color of the chart area.</value>
		public ColorBase ChartAreaFillColor {
			get {
				// Three bands: 1-32 use Background1, 33-40 Background2, 41-48 Text2. Only an index
				// outside 1-48 reaches the throw.
				if (Index <= 32)
					return new ThemeColor(SchemeColorValue.Background1);
				if (Index <= 40)
					return new ThemeColor(SchemeColorValue.Background2);
				if (Index <= 48)
					return new ThemeColor(SchemeColorValue.Text2);

				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the color of the chart's floor.
		/// </summary>
		/// <value>The color of the chart's floor.</value>
		public ColorBase FloorColor {
			get {
				return ChartAreaFillColor;
			}
		}

		/// <summary>
		/// Gets the fill color of the chart's plot area.
		/// </summary>
		/// <value>The fill color of the chart's plot area.</value>
		public ColorBase PlotAreaColor {
			get {
				// Styles 33 and 34 share a Text2 tint, 35-40 map in order to Accent1-Accent6, and
				// 41-48 fall to the default Text2 at 0.95.
				if (Index <= 32)
					return new ThemeColor(SchemeColorValue.Background1);
				switch (Index) {
					case 33:
					case 34:
						return new ThemeColor(SchemeColorValue.Text2, 0.2);
					case 35:
						return new ThemeColor(SchemeColorValue.Accent1, 0.2);
					case 36:
						return new ThemeColor(SchemeColorValue.Accent2, 0.2);
					case 37:
						return new ThemeColor(SchemeColorValue.Accent3, 0.2);
					case 38:
						return new ThemeColor(SchemeColorValue.Accent4, 0.2);
					case 39:
						return new ThemeColor(SchemeColorValue.Accent5, 0.2);
					case 40:
						return new ThemeColor(SchemeColorValue.Accent6, 0.2);
					default:
						return new ThemeColor(SchemeColorValue.Text2, 0.95);
				}
			}
		}

		/// <summary>
		/// Gets the one-based index of the style being used.
		/// </summary>
		public int Index {
			get { return _index; }
		}

		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		public void ReadXml(ReadContext context) {
			using (ReadContext c = context.Read("style")) {
				// The read value replaces the index without the 1-48 range check, so an
				// out-of-range value reaches ChartAreaFillColor and throws there.
				_index = c.GetInteger("val");
			}
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		public void WriteXml(WriteContext context) {
			using (WriteContext c = context.Write("style")) {
				c.SetInteger("val", Index);
			}
		}

		#endregion
	}
}
