/*
 * Models one scatter series, holding a marker, data points, data labels, trend lines, up to two
 * error bar sets, X and Y value sources, a nullable smoothing flag and an extension list, and maps
 * them to a ser XML element. Reading and writing walk the same child order. Through
 * INumericValuesProvider it exposes only its Y values, which display code such as
 * ClusteredDisplayInformation scans for the highest index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Office.Core.Serialization;
using Office.Chart.Internals;

namespace Office.Chart
{
    // omit invertIfNegative
    // omit pictureOptions
    public class ScatterSeries : Series, INumericValuesProvider, IMarkerOwner, IDataPointOwner, IDataLabelsOwner
    {
        /// <summary>
        /// DataPoints and TrendLines are readonly and have no setters; reading clears and refills
        /// these same collections, so references held by callers stay valid.
        /// </summary>
        readonly DataPoints dPt = new DataPoints();
        readonly ObservableCollection<TrendLine> trendLines = new ObservableCollection<TrendLine>();

        DataLabels dlbls;
        ErrorBars errorBars1;
        ErrorBars errorBars2;
        Marker _marker;
        bool? isSmooth;
        DataSource xValues;
        NumericDataSource yValues;
        ExtensionList extLst;

        public Marker Marker
        {
            get { return _marker; }
            set { _marker = value; NotifyPropertyChanged("Marker"); }
        }

        public ObservableCollection<TrendLine> TrendLines
        {
            get { return trendLines; }
        }

        public DataSource XValues
        {
            get { return xValues; }
            set { xValues = value; NotifyPropertyChanged("XValues"); }
        }

        public NumericDataSource YValues
        {
            get { return yValues; }
            set { yValues = value; NotifyPropertyChanged("YValues"); }
        }

        public bool? IsSmooth
        {
            get { return isSmooth; }
            set { isSmooth = value; NotifyPropertyChanged("IsSmooth"); }
        }

        public DataPoints DataPoints
        {
            get { return dPt; }
        }

        public ErrorBars ErrorBars1
        {
            get { return errorBars1; }
            set { errorBars1 = value; NotifyPropertyChanged("ErrorBars1"); }
        }

        public ErrorBars ErrorBars2
        {
            get { return errorBars2; }
            set { errorBars2 = value; NotifyPropertyChanged("ErrorBars2"); }
        }

        public DataLabels DataLabels
        {
            get { return dlbls; }
            set { dlbls = value; NotifyPropertyChanged("DataLabels"); }
        }

        internal IEnumerable<NumericValue> XNumericValues
        {
            get
            {
                // Only a numeric X source can be enumerated; a null or non-numeric XValues throws
                // NotSupportedException.
                if (XValues is NumericDataSource)
                {
                    NumericDataSource ndc = (NumericDataSource)XValues;
                    return ndc.NumericValues;
                }

                throw new NotSupportedException();
            }
        }

        IEnumerable<NumericValue> INumericValuesProvider.GetValues()
        {
            // Returns Y values only; if YValues is null, this dereference throws
            // NullReferenceException.
            return YValues.NumericValues;
        }

        event EventHandler INumericValuesProvider.ValueChanged
        {
            // Subscribing through the interface throws, so code that listens for value changes
            // cannot be used with scatter series.
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext reader = context.Read("ser"))
            {
                this.ReadXmlBase(reader);
                this.Marker = reader.ReadOptionalElement<Marker>("marker");

                // Cleared first, so reading into a reused object does not mix old and new points.
                this.DataPoints.Clear();
                // Takes every consecutive dPt element and stops at the first element with another
                // name.
                while (reader.ReaderLocalName == "dPt")
                    this.DataPoints.Add(reader.ReadElement<DataPoint>());

                this.DataLabels = reader.ReadOptionalElement<DataLabels>("dLbls");

                TrendLines.Clear();
                foreach (var trendLine in reader.ReadOptionalWhile<TrendLine>("trendline"))
                    TrendLines.Add(trendLine);

                // Reads up to two consecutive errBars elements: the first fills ErrorBars1 and a
                // second fills ErrorBars2.
                this.ErrorBars1 = reader.ReadOptionalElement<ErrorBars>("errBars");
                this.ErrorBars2 = reader.ReadOptionalElement<ErrorBars>("errBars");

                this.XValues = DataSource.ReadOptionalDataSource("xVal", reader);
                this.YValues = NumericDataSource.ReadOptionalNumericDataSource("yVal", reader);
                // The result is nullable, so a missing smooth element stays distinct from false;
                // the writer is also called without a default.
                this.IsSmooth = reader.ReadOptionalElementNullableBooleanAttribute("smooth");
                // The extension list has no public property; it is kept only so it can be written
                // back unchanged.
                this.extLst = reader.ReadOptionalElement<ExtensionList>("extLst");
            }
        }

        /// <summary>
        /// The write order here places dPt before dLbls, and dLbls before trendline, errBars and the
        /// rest, so DataPoints read from the document are written back.
        /// </summary>
        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext writer = context.Write("ser"))
            {
                this.WriteXmlBase(writer);
                writer.WriteOptionalElement(this.Marker);

                foreach (var dataPoint in DataPoints)
                    writer.WriteElement(dataPoint);

                writer.WriteOptionalElement(this.DataLabels);

                foreach (var trendLine in TrendLines)
                    writer.WriteElement(trendLine);

                writer.WriteOptionalElement(this.ErrorBars1);
                writer.WriteOptionalElement(this.ErrorBars2);

                WriteOptionalNumericDataSource("xVal", this.XValues, writer);
                WriteOptionalNumericDataSource("yVal", this.YValues, writer);

                writer.WriteOptionalElementBooleanAttribute("smooth", this.IsSmooth);
                writer.WriteOptionalElement(this.extLst);
            }
        }


    }
}
