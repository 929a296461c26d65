/*
 * Represents a line chart series and reads and writes it as a ser element in a fixed order. Its
 * parts are the marker, per-point overrides, data labels, trend lines, error bars, category and
 * value sources and the smoothing flag. It forwards change notices from the current value source
 * through its own ValueChanged event and hands out those values through INumericValuesProvider.
 * Shared series content is handled through ReadXmlBase and WriteXmlBase, which run first in each
 * direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Office.Core.Serialization;
using Office.Chart.Internals;

namespace Office.Chart
{
    public class LineSeries
        : Series,
          INumericValuesProvider,
          IMarkerOwner,
          IDataPointOwner,
          IDataLabelsOwner
    {
        /// <summary>
        /// Readonly and created up front, so it is never null. ReadXmlCore appends to it, so
        /// reading into an instance that already has points keeps the old ones.
        /// </summary>
        private readonly DataPoints _dataPoints = new DataPoints();

        /// <summary>
        /// Starts as an empty collection, and ReadXmlCore adds to whichever collection is current
        /// at the time.
        /// </summary>
        private ObservableCollection<TrendLine> trendLines = new ObservableCollection<TrendLine>();
        public Marker Marker {
            get {
                return _marker;
            }
            set {
                _marker = value;
                NotifyPropertyChanged("Marker");
            }
        }

        public DataPoints DataPoints {
            get {
                return _dataPoints;
            }
        }

        public ObservableCollection<TrendLine> TrendLines {
            get {
                return trendLines; 
            }
            set {
                trendLines = value; 
                NotifyPropertyChanged("TrendLines"); 
            }
        }

        public ErrorBars ErrorBars {
            get {
                return errorBars; 
            }
            set {
                errorBars = value;
                NotifyPropertyChanged("ErrorBars"); 
            }
        }

        public DataSource Categories {
            get {
                return cat;
            }
            set {
                cat = value;
                NotifyPropertyChanged("Categories"); 
            }
        }

        public NumericDataSource Values {
            get {
                return _val; 
            }
            set {
                // Moves the ValueChanged subscription from the old source to the new one so that
                // only the current source's changes are forwarded. For example, changing Values
                // from source A to source B detaches A, raises "Values", then attaches B. Without
                // the removal, a replaced source would go on raising this series' event.
                if (_val != null)
                    _val.ValueChanged -= new EventHandler(numericDataSource_ValueChanged);

                _val = value; 
                NotifyPropertyChanged("Values");

                if (_val != null)
                    _val.ValueChanged += new EventHandler(numericDataSource_ValueChanged);
            }
        }

        public bool IsSmooth {
            get {
                return _isSmooth; 
            }
            set {
                _isSmooth = value;
                NotifyPropertyChanged("IsSmooth");
            }
        }

        public DataLabels DataLabels {
            get {
                return dlbls; 
            }
            set {
                dlbls = value;
                NotifyPropertyChanged("DataLabels"); 
            }
        }

        private NumericDataSource _val;
        private DataSource cat;
        private DataLabels dlbls;
        private Marker _marker;

        private ErrorBars errorBars;
        private bool _isSmooth;

        /// <summary>
        /// Values must be set first, since a null Values makes this throw NullReferenceException.
        /// </summary>
        IEnumerable<NumericValue> INumericValuesProvider.GetValues()
        {
            return Values.NumericValues;
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Forwards the data source as the sender, not this series, so handlers see which source
        /// changed.
        /// </summary>
        void numericDataSource_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(sender, e);
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var container = context.Read("ser"))
            {
                ReadXmlBase(container);
                Marker = container.ReadOptionalElement<Marker>("marker");

                // Reads consecutive dPt elements until the next element has another name.
                while (container.ReaderLocalName == "dPt") {
                    DataPoints.Add(container.ReadElement<DataPoint>());
                }

                DataLabels = container.ReadOptionalElement<DataLabels>("dLbls");

                // Reads trend lines one at a time until ReadOptionalElement returns null.
                TrendLine trendLine = container.ReadOptionalElement<TrendLine>("trendline");
                while (trendLine != null) {
                    TrendLines.Add(trendLine);
                    trendLine = container.ReadOptionalElement<TrendLine>("trendline");
                }

                // Assigns the field directly, so unlike the other values read here it raises no
                // PropertyChanged for ErrorBars.
                errorBars = container.ReadOptionalElement<ErrorBars>("errBars");

                Categories = DataSource.ReadOptionalDataSource("cat", container);
                Values = NumericDataSource.ReadOptionalNumericDataSource("val", container);
                IsSmooth = container.ReadOptionalElementBooleanAttribute("smooth", false);

                container.WarnIf("crtExt");
            }
        }

        /// <summary>
        /// Writes elements in the same order ReadXmlCore reads them, so the two orders have to
        /// change together.
        /// </summary>
        internal override void WriteXmlCore(WriteContext context)
        {
            using (var container = context.Write("ser"))
            {
                WriteXmlBase(container);
                container.WriteOptionalElement(Marker);

                foreach (var dp in DataPoints)
                    container.WriteElement(dp);

                container.WriteOptionalElement(DataLabels);

                foreach (TrendLine tl in trendLines)
                    container.WriteElement(tl);

                container.WriteOptionalElement(errorBars);

                // Categories, a DataSource, and Values, a NumericDataSource, both go through
                // WriteOptionalNumericDataSource.
                WriteOptionalNumericDataSource("cat", Categories, container);
                WriteOptionalNumericDataSource("val", Values, container);

                container.WriteOptionalElementBooleanAttribute("smooth", IsSmooth, false);

                container.WarnIf("crtExt");
            }
        }
    }
}
