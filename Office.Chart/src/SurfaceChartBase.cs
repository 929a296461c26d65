using System.Collections.ObjectModel;
using Office.Core.Serialization;

namespace Office.Chart
{
	/// <summary>
	/// Provides a base implementation for a surface chart.
	/// </summary>
	public abstract class SurfaceChartBase : ChartBase {

		#region Private Fields

		ObservableCollection<SurfaceSeries> _series;
		ObservableCollection<BandFormat> bandFormats = new ObservableCollection<BandFormat>();
		bool wireframe;
		#endregion

		#region Public Properties

		///<summary>
		/// Gets or sets whether the chart will display as if it were wire mesh.
		///</summary>
		public bool WireFrame {
			get { return wireframe; }
			set { wireframe = value; }
		}

		/// <summary>
		/// Gets the collection of series.
		/// </summary>
		/// <value>The series.</value>
		public ObservableCollection<SurfaceSeries> Series {
			get {
				if (_series == null)
					_series = CreateSeriesCollection<SurfaceSeries>();
				return _series;
			}
		}

		/// <summary>
		/// Gets the collection of band formats.
		/// </summary>
		/// <value>The band formats.</value>
		public ObservableCollection<BandFormat> BandFormats {
			get {
				return bandFormats;
			}
			set {
				// Setting null here makes the next read or write throw.
				bandFormats = value;
			}
		}
		#endregion

		#region Protected Serialization Methods

		/// <summary>
		/// Read this object's properties from XML
		/// </summary>
		/// <param name="c"></param>
		protected void ReadXmlBase(ReadContext c) {
			// Read order follows element order: wireframe first, then the run of series, then
			// bandFmts.
			WireFrame = c.ReadOptionalElementBooleanAttribute("wireframe", false);

			// Existing series are cleared first, so reading replaces the collection and does not
			// merge into it.
			Series.Clear();
			// Reading stops at the first element not named "ser", so series must be contiguous.
			while (c.ReaderLocalName == "ser") {
				SurfaceSeries s = new SurfaceSeries();
				s.ReadXmlCore(c);
				Series.Add(s);
			}

			BandFormats.Clear();
			foreach (BandFormat b in c.ReadElements<BandFormat>("bandFmts", "bandFmt"))
				BandFormats.Add(b);
		}

		/// <summary>
		/// Write this object's properties to XML.
		/// </summary>
		/// <param name="c"></param>
		protected void WriteXmlBase(WriteContext c) {
			c.WriteOptionalElementBooleanAttribute("wireframe", WireFrame, false);

			foreach (SurfaceSeries s in Series)
				c.WriteElement((IOfficeXmlSerializable)s);

			// The bandFmts wrapper is written only when at least one band format exists; an empty
			// list writes nothing.
			if (BandFormats.Count > 0) {
				using (WriteContext f = c.Write("bandFmts")) {
					foreach (BandFormat b in BandFormats)
						f.WriteElement((IOfficeXmlSerializable)b);
				}
			}
		}
		#endregion
	}
}
