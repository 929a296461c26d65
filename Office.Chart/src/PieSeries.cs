using Office.Chart.Internals;
using Office.Core.Serialization;
using System.Collections.Generic;

namespace Office.Chart
{
	/// <summary>
	/// Represents a pie series in a <see cref="Chart"/>.
	/// </summary>
	public class PieSeries : Series, INumericValuesProvider, IDataPointOwner, IDataLabelsOwner, INotifyValueChanged
	{
		#region Fields

		readonly DataPoints _dpt = new DataPoints();
		DataSource _cat;
		DataLabels _dlbls;
		int _explosion;
		NumericDataSource _values;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets a collection of and settings for data points in the <see cref="PieSeries"/>  object.
		/// </summary>
		public DataPoints DataPoints
		{
			get { return _dpt; }
		}

		/// <summary>
		/// Gets or sets the distance by which the slices of the series are moved out from the center.
		/// </summary>
		public int Explosion
		{
			get { return _explosion; }
			set
			{
				_explosion = value;
				NotifyPropertyChanged("Explosion");
			}
		}

		/// <summary>
		/// Gets or sets the category data of the series.
		/// </summary>
		public DataSource Categories
		{
			get { return _cat; }
			set
			{
				_cat = value;
				NotifyPropertyChanged("Categories");
			}
		}

		/// <summary>
		/// Gets or sets the numeric values of the series.
		/// </summary>
		public NumericDataSource Values
		{
			get { return _values; }
			set
			{
				// The handler is detached from the old source first, so a replaced source no
				// longer raises this series' ValueChanged.
				if (_values != null)
				{
					_values.ValueChanged -= ValuesValueChanged;
				}
				_values = value;

				// Listeners are notified before the new source is hooked, so a change raised by
				// the new source during this notification is not forwarded.
				NotifyPropertyChanged("Values");
				if (_values != null)
				{
					_values.ValueChanged += ValuesValueChanged;
				}
			}
		}

		/// <summary>
		/// Gets or sets the data labels for the series.
		/// </summary>
		public DataLabels DataLabels
		{
			get { return _dlbls; }
			set
			{
				_dlbls = value;
				NotifyPropertyChanged("DataLabels");
			}
		}

		#endregion Properties

		#region INumericValuesProvider Members

		IEnumerable<NumericValue> INumericValuesProvider.GetValues()
		{
			return Values.NumericValues;
		}

		#endregion

		/// <summary>
		/// Occurs when a value in the collection changes.
		/// </summary>
		public event System.EventHandler ValueChanged;

		/// <summary>
		/// Re-raises value changes from Values with this series as the sender.
		/// </summary>
		void ValuesValueChanged(object sender, System.EventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, new System.EventArgs());
			}
		}

		#region Methods

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var c = context.Read("ser"))
			{
				// Base series elements come first; the remaining children are read in document
				// order.
				ReadXmlBase(c);
				Explosion = c.ReadOptionalElementIntegerAttribute("explosion", "val", 0);
				// Cleared so reading into an existing series replaces its points instead of
				// appending to them.
				DataPoints.Clear();
				// Consumes every consecutive dPt element; when there are none the collection stays
				// empty.
				while (c.ReaderLocalName == "dPt")
				{
					DataPoints.Add(c.ReadElement<DataPoint>());
				}
				DataLabels = c.ReadOptionalElement<DataLabels>("dLbls");
				Categories = DataSource.ReadOptionalDataSource("cat", c);
				Values = NumericDataSource.ReadOptionalNumericDataSource("val", c);
				c.WarnIf("crtExt");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var c = context.Write("ser"))
			{
				WriteXmlBase(c);
				c.WriteOptionalElementIntegerAttribute("explosion", "val", Explosion, 0);
				foreach (var pt in DataPoints)
				{
					c.WriteElement(pt);
				}
				c.WriteOptionalElement(DataLabels);
				WriteOptionalNumericDataSource("cat", Categories, c);
				WriteOptionalNumericDataSource("val", Values, c);
				c.WarnIf("crtExt");
			}
		}

		#endregion Methods
	}
}
