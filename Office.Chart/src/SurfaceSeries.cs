using Office.Core.Serialization;

namespace Office.Chart
{
	/// <summary>
	/// Defines data that will be included in a surface chart.
	/// </summary>
	public class SurfaceSeries : Series {

		private DataSource cat;
		private NumericDataSource values;

		#region Public Properies

		/// <summary>
		/// Gets or sets the categories data.
		/// </summary>
		/// <value>The categories.</value>
		public DataSource Categories {
			get { return cat; }
			set {
				cat = value;
				NotifyPropertyChanged("Categories");
			}
		}

		/// <summary>
		/// Gets or sets the values data.
		/// </summary>
		/// <value>The values.</value>
		public NumericDataSource Values {
			get { return values; }
			set {
				values = value;
				NotifyPropertyChanged("Values");
			}
		}
		#endregion

		#region Overridden Serialization

		internal override void ReadXmlCore(ReadContext context) {
			using (ReadContext c = context.Read("ser")) {
				ReadXmlBase(c);

				// Both data sources are optional and become null when the element is absent,
				// replacing any earlier value.
				Categories = DataSource.ReadOptionalDataSource("cat", c);
				Values = NumericDataSource.ReadOptionalNumericDataSource("val", c);

				// Extension elements are only reported as warnings and are not kept, so they are
				// lost on a round trip.
				c.WarnIf(new string[] { "ext" });
			}
		}

		internal override void WriteXmlCore(WriteContext context) {
			using (WriteContext c = context.Write("ser")) {
				WriteXmlBase(c);
				// Categories are written through the numeric-source writer.
				WriteOptionalNumericDataSource("cat", Categories, c);
				WriteOptionalNumericDataSource("val", Values, c);

				c.WarnIf(new string[] { "ext" });
			}
		}

		#endregion
	}
}
