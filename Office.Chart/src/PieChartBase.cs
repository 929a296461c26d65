using System.Collections.ObjectModel;
using Office.Core.Serialization;

namespace Office.Chart
{
	/// <summary>
	/// Base class for pie chart types.
	/// </summary>
	public abstract class PieChartBase : ChartBase, IDataLabelsOwner
	{
		#region Private Fields

		ObservableCollection<PieSeries> _series;
		/// <summary>
		/// Colours vary by point unless the XML or the caller turns this off.
		/// </summary>
		bool varyColors = true;
		DataLabels dLbls;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the data labels.
		/// </summary>
		/// <value>The data labels.</value>
		public DataLabels DataLabels {
			get {
				return dLbls;
			}
			set {
				dLbls = value;
				NotifyPropertyChanged("DataLabels");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to vary colors by when plotting points.
		/// </summary>
		/// <value><c>true</c> to vary colors.</value>
		public bool VaryColors {
			get {
				return varyColors;
			}
			set {
				varyColors = value;
				NotifyPropertyChanged("VaryColors");
			}
		}

		/// <summary>
		/// Gets the collection of series.
		/// </summary>
		public ObservableCollection<PieSeries> Series {
			get {
				if (_series == null)
					_series = CreateSeriesCollection<PieSeries>();
				return _series;
			}
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="c">The context.</param>
		protected void ReadXmlBase(ReadContext c) {
			varyColors = ChartHelper.ReadVaryColors(c);

			// Reading replaces all series; the loop stops at the first element not named "ser", so
			// series must be contiguous and come before dLbls.
			Series.Clear();
			while (c.ReaderLocalName == "ser") {
				PieSeries s = new PieSeries();
				s.ReadXmlCore(c);
				Series.Add(s);
			}

			// DataLabels becomes null when dLbls is absent.
			DataLabels = c.ReadOptionalElement<DataLabels>("dLbls");
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="c">The context.</param>
		protected void WriteXmlBase(WriteContext c) {
			// Write order must match read order: varyColors, each series, then the optional data
			// labels.
			ChartHelper.WriteVaryColors(c, VaryColors);

			foreach (PieSeries s in Series) {
				s.WriteXmlCore(c);
			}

			c.WriteOptionalElement((IOfficeXmlSerializable)DataLabels);
		}
		#endregion

	}
}
