/*
 * Represents one radar chart series and maps it to and from a "ser" element. Reading and writing
 * handle the children in one fixed order: base series content, marker, data points, data labels,
 * categories, then values. Each settable property raises a change notification named after itself.
 * DataPoints is a single collection that is refilled in place on read.
 */
using Office;
using M = Office.Core.Serialization;

namespace Office.Chart {
    public class RadarSeries : Series, Office.Chart.IMarkerOwner, Office.Chart.IDataPointOwner, Office.Chart.IDataLabelsOwner {
        /// <summary>
        /// Created once and never replaced, so a reference obtained from DataPoints stays valid
        /// after a later read.
        /// </summary>
        private readonly Office.Chart.DataPoints dPt = new Office.Chart.DataPoints();
        private DataSource cat;
        private DataLabels dlbls;
        private Marker _marker;
        private NumericDataSource values;
        public RadarSeries() : base() { }
        /// <summary>
        /// The setters assign and then always notify, even when the new value equals the old one.
        /// </summary>
        public Marker Marker { get { return _marker; } set { _marker = value; NotifyPropertyChanged("Marker"); } }
        public DataSource Categories { get { return cat; } set { cat = value; NotifyPropertyChanged("Categories"); } }
        public NumericDataSource Values { get { return values; } set { values = value; NotifyPropertyChanged("Values"); } }
        public DataPoints DataPoints { get { return this.dPt; } }
        public DataLabels DataLabels { get { return dlbls; } set { dlbls = value; NotifyPropertyChanged("DataLabels"); } }
        /// <summary>
        /// The order of reads matches the order of writes in WriteXmlCore, so changing one without
        /// the other breaks round trips.
        /// </summary>
        internal override void ReadXmlCore(M.ReadContext context) {
            using (M.ReadContext readContext = context.Read("ser")) {
                this.ReadXmlBase(readContext);
                this.Marker = readContext.ReadOptionalElement<Marker>("marker");
                // Cleared first so that reading into an existing object replaces its points
                // instead of appending to them.
                this.DataPoints.Clear();
                // Consumes each consecutive "dPt" element; if none is present, DataPoints is left
                // empty.
                while (readContext.ReaderLocalName == "dPt") {
                    Office.Chart.DataPoint item = readContext.ReadElement<Office.Chart.DataPoint>();
                    this.DataPoints.Add(item);
                }
                // Called with "dPt" only after the loop has consumed the run of data points.
                readContext.WarnIf(new string[]{"dPt"});
                this.DataLabels = readContext.ReadOptionalElement<Office.Chart.DataLabels>("dLbls");
                this.Categories = DataSource.ReadOptionalDataSource("cat", readContext);
                this.Values = NumericDataSource.ReadOptionalNumericDataSource("val", readContext);
                readContext.WarnIf(new string[]{"ext"});
            }
        }
        /// <summary>
        /// Writes the same sequence ReadXmlCore reads, with each data point emitted between the
        /// marker and the data labels.
        /// </summary>
        internal override void WriteXmlCore(M.WriteContext context) {
            using (M.WriteContext writeContext = context.Write("ser")) {
                this.WriteXmlBase(writeContext);
                writeContext.WriteOptionalElement(this.Marker);
                // Data points are written here, each as a "dPt" element, after the marker.
                foreach (Office.Chart.DataPoint item in this.DataPoints) {
                    writeContext.WriteOptionalElement(item);
                }
                writeContext.WriteOptionalElement(this.DataLabels);
                WriteOptionalNumericDataSource("cat", this.Categories, writeContext);
                WriteOptionalNumericDataSource("val", this.Values, writeContext);
                writeContext.WarnIf(new string[]{"ext"});
            }
        }
    }
}
