/*
 * Represents one series of an area chart and maps it to and from the "ser" XML element. Its
 * settable properties raise change notifications through the base class. DataPoints and TrendLines
 * are fixed collections whose contents are edited in place. The Values setter moves the series'
 * own ValueChanged event onto whichever numeric data source is current, so listeners on the series
 * hear changes made inside that source. ReadXmlCore and WriteXmlCore walk the child elements in
 * the same fixed order, base fields first and extension list last.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Chart.Internals;
using System.Collections.ObjectModel;

namespace Office.Chart
{
    public class AreaSeries : Series, INumericValuesProvider, IDataPointOwner, IDataLabelsOwner
    {
        #region Public properties

        /// <summary>
        /// Created once and readonly, so the DataPoints property always exposes this same instance
        /// and callers change it by editing its contents.
        /// </summary>
        readonly DataPoints _dPt = new DataPoints();
        /// <summary>
        /// Like the data points, this collection is never replaced; the TrendLines property returns
        /// this instance.
        /// </summary>
        readonly ObservableCollection<TrendLine> trendLines = new ObservableCollection<TrendLine>();
        private NumericDataSource _values;
        private DataSource _cat;
        private DataLabels _dlbls;
        private ErrorBars errorBars;
        private Office.Chart.PictureOptions pictureOptions;

        public ObservableCollection<Office.Chart.TrendLine> TrendLines
        {
            get { return trendLines; }
        }

        public DataSource Categories
        {
            get { return _cat; }
            set { _cat = value; NotifyPropertyChanged("Categories"); }
        }

        public NumericDataSource Values
        {
            get { return _values; }
            set
            {
                // Detach from the previous source first; otherwise a replaced source would keep
                // raising this series' ValueChanged.
                if (_values != null)
                {
                    _values.ValueChanged -= numericDataSource_ValueChanged;
                }
                _values = value;
                NotifyPropertyChanged("Values");
                // Null is allowed, and then no source is subscribed and ValueChanged is never
                // forwarded.
                if (_values != null)
                {
                    _values.ValueChanged += numericDataSource_ValueChanged;
                }
            }
        }

        public DataPoints DataPoints
        {
            get { return _dPt; }
        }

        public ErrorBars ErrorBars
        {
            get { return errorBars; }
            set { errorBars = value; NotifyPropertyChanged("ErrorBars"); }
        }

        public DataLabels DataLabels
        {
            get { return _dlbls; }
            set
            {
                _dlbls = value;
                NotifyPropertyChanged("DataLabels");
            }
        }

        public Office.Chart.PictureOptions PictureOptions
        {
            get { return pictureOptions; }
            set { pictureOptions = value; NotifyPropertyChanged("PictureOptions"); }
        }

        #endregion

        #region INumericValueProvider メンバ

        /// <summary>
        /// 値のリストを取得します。
        /// </summary>
        public IEnumerable<NumericValue> GetValues()
        {
            // Requires Values to be set, because the data source is dereferenced directly.
            return Values.NumericValues;
        }

        #endregion

        #region event

        /// <summary>
        /// Handler list behind ValueChanged, shared by the explicit add and remove accessors and
        /// the forwarding method below.
        /// </summary>
        EventHandler df;
        public event EventHandler ValueChanged
        {
            add { df += value; }
            remove { df -= value; }
        }
        /// <summary>
        /// Passes the original sender through, so handlers receive the data source rather than this
        /// series as sender.
        /// </summary>
        void numericDataSource_ValueChanged(object sender, EventArgs e)
        {
            if (df != null)
                df(sender, e);
        }

        #endregion
        #region Private methods

        /// <summary>デシリアライズします</summary>
        internal override void ReadXmlCore(ReadContext context)
        {
            // Children are read in sequence inside "ser", so each read must come in the order the
            // elements appear.
            using (ReadContext elemContext = context.Read("ser"))
            {
                base.ReadXmlBase(elemContext);
                PictureOptions = elemContext.ReadOptionalElement<PictureOptions>("pictureOptions");
                // Cleared first so that reading into an already populated series replaces its
                // points instead of appending to them.
                DataPoints.Clear();
                // Collects any number of consecutive dPt children, including none, stopping at the
                // first child with another name.
                while (elemContext.ReaderLocalName == "dPt")
                {
                    DataPoints.Add(elemContext.ReadElement<DataPoint>());
                }
                DataLabels = elemContext.ReadOptionalElement<DataLabels>("dLbls");
                while (elemContext.ReaderLocalName == "trendline")
                {
                    TrendLines.Add(elemContext.ReadElement<TrendLine>());
                }
                ErrorBars = elemContext.ReadOptionalElement<ErrorBars>("errBars");
                // Assigned to the field directly, so unlike the other reads no "Categories" change
                // notification is raised here.
                _cat = DataSource.ReadOptionalDataSource("cat", elemContext);
                // Going through the Values setter subscribes this series to the newly read
                // source's ValueChanged.
                Values = NumericDataSource.ReadNumericDataSource("val", elemContext);

                Extension = elemContext.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        /// <summary>シリアライズします</summary>
        internal override void WriteXmlCore(WriteContext context)
        {
            // Writes mirror the read order above; changing the order on one side only would stop a
            // written series from reading back.
            using (WriteContext elemContext = context.Write("ser"))
            {
                base.WriteXmlBase(elemContext);

                elemContext.WriteOptionalElement(PictureOptions);
                foreach (var pt in DataPoints)
                {
                    elemContext.WriteElement(pt);
                }
                elemContext.WriteOptionalElement(DataLabels);
                foreach (var tr in TrendLines)
                {
                    elemContext.WriteElement(tr);
                }
                elemContext.WriteOptionalElement(ErrorBars);
                WriteOptionalNumericDataSource("cat", Categories, elemContext);
                WriteOptionalNumericDataSource("val", Values, elemContext);

                elemContext.WriteOptionalElement(Extension);
            }
        }

        #endregion
    }
}
