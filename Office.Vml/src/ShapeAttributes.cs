/*
 * Holds eight fill, stroke and related attribute values of a VML shape, read from and written to
 * the attributes of an element the caller has already opened, as Group does.
 */
using Office.Core.Serialization;

namespace Office.Vml
{
	internal class ShapeAttributes
	{
		private string _chromakey;
		private string _insetpen;
		private string _fillcolor;
		/// <summary>
		/// Nullable, so that an absent filled attribute stays distinct from an explicit false.
		/// </summary>
		private bool? _filled;

		public void ReadXml(ReadContext c)
		{
		  // Every value except Filled is kept as its raw string, with no parsing or checking of
		  // colours, weights or opacity, so the text read is the text written.
		  ChromaKey = c.GetOptionalString("chromakey");
		  Filled = c.GetOptionalBoolean("filled");
		  FillColor = c.GetOptionalString("fillcolor");
		  Opacity = c.GetOptionalString("opacity");
		  Stroked = c.GetOptionalString("stroked");
		  StrokeColor = c.GetOptionalString("strokecolor");
		  StrokeWeight = c.GetOptionalString("strokeweight");
		  InsetPen = c.GetOptionalString("insetpen");
		}

		/// <summary>
		/// Writes the same eight attributes in the same order as ReadXml reads them.
		/// </summary>
		public void WriteXml(WriteContext c)
		{
			c.SetOptionalString("chromakey", ChromaKey);
			c.SetOptionalBoolean("filled", Filled);
			c.SetOptionalString("fillcolor", FillColor);
			c.SetOptionalString("opacity", Opacity);
			c.SetOptionalString("stroked", Stroked);
			c.SetOptionalString("strokecolor", StrokeColor);
			c.SetOptionalString("strokeweight", StrokeWeight);
			c.SetOptionalString("insetpen", InsetPen);
		}

		public string ChromaKey
		{
			get { return _chromakey; }
			set { _chromakey = value; }
		}

		public string InsetPen
		{
			get { return _insetpen; }
			set { _insetpen = value; }
		}

		public string FillColor
		{
			get { return _fillcolor; }
			set { _fillcolor = value; }
		}

		public bool? Filled
		{
			get { return _filled; }
			set { _filled = value; }
		}
		private string _opacity;

		public string Opacity
		{
			get { return _opacity; }
			set { _opacity = value; }
		}

		private string _stroked;

		public string Stroked
		{
			get { return _stroked; }
			set { _stroked = value; }
		}

		private string _strokecolor;

		public string StrokeColor
		{
			get { return _strokecolor; }
			set { _strokecolor = value; }
		}

		private string _strokeweight;

		public string StrokeWeight
		{
			get { return _strokeweight; }
			set { _strokeweight = value; }
		}
	}
}
