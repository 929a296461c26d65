/*
 * Holds two serializable types. InternalSelection maps a selection element with pane, activeCell
 * and sqref attributes. GradientFill is a Fill made of a gradient type, a degree, four edge values
 * and an ordered list of stops. GradientFill compares by value: Equals checks every scalar and
 * then each stop, position by position, while Clone copies the scalars into a new object that gets
 * a new stops list. ReadXmlCore starts at the gradientFill element and collects consecutive stop
 * children; WriteXmlCore also writes the enclosing fill element around it.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet {
	class InternalSelection : IOfficeXmlSerializable {
		public string ActiveCell { get; set; }
		public string Selection { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context) { using(var c = context.Read("selection")) {
			Pane = c.GetOptionalEnum("pane", PaneType.TopLeft);
			ActiveCell = c.GetOptionalString("activeCell");
			// An absent sqref reads as A1, and WriteXml passes the same A1 default; activeCell has
			// no default.
			Selection = c.GetOptionalString("sqref", "A1");
		} }

		void IOfficeXmlSerializable.WriteXml(WriteContext context) { using(var c = context.Write("selection")) {
			c.SetOptionalEnum("pane", Pane, PaneType.TopLeft);
			c.SetOptionalString("activeCell", ActiveCell);
			c.SetOptionalString("sqref", Selection, "A1");
		} }

		public PaneType Pane { get { return _pane; } set { _pane = value; } }
		PaneType _pane = PaneType.TopLeft;
	}

	public class GradientFill : Fill {


		/// <summary>
		/// Sums the hashes of the type, the four edges and every stop, so the order of the stops
		/// does not change the result. Degree is left out, and equal fills still get equal hashes
		/// because Equals compares Degree as well.
		/// </summary>
		public override int GetHashCode() {
			var hash =
				GradientType.GetHashCode();
			hash +=
				Left.GetHashCode() +
				Right.GetHashCode() +
				Top.GetHashCode() +
				Bottom.GetHashCode();
			foreach(var g in Stops) {
				hash += g.GetHashCode();
			}
			return hash;
		}

		readonly List<GradientStop> _stops = new List<GradientStop>();
		public List<GradientStop> Stops { get { return _stops; } }
		public GradientType GradientType { get { return _gradientType; } set { _gradientType = value; } }
		GradientType _gradientType;
		public double Degree { get { return _degree; } set { _degree = value; } }
		double _degree;
		public double Left { get { return _left; } set { _left = value; } }
		double _left;
		public double Right { get { return _right; } set { _right = value; } }
		double _right;
		public double Top { get { return _top; } set { _top = value; } }
		double _top;
		public double Bottom { get { return _bottom; } set { _bottom = value; } }
		double _bottom;

		public override bool Equals(Fill fill) {
			if(fill == this)
				return true;
			var gradient = fill as GradientFill;
			if(gradient == null)
				return false;
			if(gradient.GradientType != GradientType)
				return false;
			if(gradient.Left != Left)
				return false;
			if(gradient.Right != Right)
				return false;
			if(gradient.Top != Top)
				return false;
			if(gradient.Bottom != Bottom)
				return false;
			if(gradient.Degree != Degree)
				return false;
			if(gradient.Stops.Count != Stops.Count)
				return false;
			// Stops must match in the same order; the same stops in another order are unequal.
			for(int i = 0;i < Stops.Count;i++) {
				if(!gradient.Stops[i].Equals(Stops[i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// The copy has its own list of stops; the stops themselves are shared.
		/// </summary>
		internal override Fill Clone() {
			var fill = new GradientFill { GradientType = GradientType, Degree = Degree, Left = Left, Right = Right, Top = Top, Bottom = Bottom };
			fill.Stops.AddRange(Stops);
			return fill;
		}

		internal override void ReadXmlCore(ReadContext context) { using(var c = context.Read("gradientFill")) {
			GradientType = c.GetOptionalEnum("type", GradientType.Linear);
			Degree = c.GetOptionalDouble("degree", 0);
			Left = c.GetOptionalDouble("left", 0);
			Right = c.GetOptionalDouble("right", 0);
			Top = c.GetOptionalDouble("top", 0);
			Bottom = c.GetOptionalDouble("bottom", 0);
			Stops.Clear();
			// Reads stop children for as long as the reader sits on an element named stop.
			// Clearing first keeps a second read from appending to the old stops.
			while(c.ReaderLocalName == "stop")
				Stops.Add(c.ReadElement<GradientStop>());
		} }

		internal override void WriteXmlCore(WriteContext context) { using(var f = context.Write("fill")) { using(var c = f.Write("gradientFill")) {
			c.SetOptionalEnum("type", GradientType, GradientType.Linear);
			c.SetOptionalDouble("degree", Degree, 0);
			c.SetOptionalDouble("left", Left, 0);
			c.SetOptionalDouble("right", Right, 0);
			c.SetOptionalDouble("top", Top, 0);
			c.SetOptionalDouble("bottom", Bottom, 0);
			foreach(var stop in Stops)
				c.WriteElement(stop);
		} } }
	}
}
