/*
 * A bar chart series that holds per-point overrides, data labels, trend lines, error bars,
 * categories and numeric values, and raises a property-change notification when most of these are
 * replaced. It reads and writes itself as a "ser" XML element whose child elements are handled in
 * a fixed order. Changes reported by the current numeric data source are passed on to subscribers
 * of ValueChanged, and the Values setter moves that subscription whenever the source is swapped.
 * Data point overrides are looked up by point index, and EnsureDataPoint creates one when none
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Office.Chart.Internals;
using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// Represents a bar type series.
    /// </summary>
    public class BarSeries : Series, INumericValuesProvider, IDataPointOwner, IDataLabelsOwner
    {
        /// <summary>
        /// Gets a collection of
        /// <see cref="DataPoint"/>
        /// objects.
        /// </summary>
        public DataPoints DataPoints { get { return _dPts; } }
        /// <summary>
        /// Readonly, so the collection object itself is never replaced; ReadXmlCore clears and
        /// refills it instead.
        /// </summary>
        private readonly DataPoints _dPts = new DataPoints();

        /// <summary>
        /// Gets/sets categories.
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
        private DataSource _cat;

        /// <summary>
        /// Gets/sets numeric values.
        /// </summary>
        public NumericDataSource Values
        {
            get { return _val; }
            set
            {
                // The old source is unsubscribed before it is replaced, so a discarded source
                // stops forwarding changes through this series; the new source is subscribed only
                // after the change notification has been raised.
                if (_val != null)
                    // ReSharper disable once DelegateSubtraction
                    _val.ValueChanged -= dataSource_ValueChanged;
                _val = value;
                NotifyPropertyChanged("Values");
                if (_val != null)
                    _val.ValueChanged += dataSource_ValueChanged;
            }
        }
        private NumericDataSource _val;
        /// <summary>
        /// Gets/sets the geomery of the bar.
        /// </summary>
        public ChartShape? Shape
        {
            get { return _shape; }
            set { _shape = value; NotifyPropertyChanged("Shape"); }
        }
        private ChartShape? _shape;

        public PictureOptions PictureOptions
        {
            get { return _pictureOptions; }
            set { _pictureOptions = value; NotifyPropertyChanged("PictureOptions"); }
        }
        private PictureOptions _pictureOptions;

        /// <summary>
        /// Gets/sets the series error bars.
        /// </summary>
        public ErrorBars ErrorBars
        {
            get { return _errorBars; }
            set { _errorBars = value; NotifyPropertyChanged("ErrorBars"); }
        }
        private ErrorBars _errorBars;
        /// <summary>
        /// Gets a collection of
        /// <see cref="TrendLine"/>
        /// objects.
        /// </summary>
        public ObservableCollection<TrendLine> TrendLines { get { return _trendLines; } }
        private readonly ObservableCollection<TrendLine> _trendLines = new ObservableCollection<TrendLine>();

        /// <summary>
        /// Does the bar inverts if the value is negative.
        /// </summary>
        public bool InvertIfNegative
        {
            get { return _invertIfNegative; }
            set { _invertIfNegative = value; NotifyPropertyChanged("InvertIfNegative"); }
        }
        private bool _invertIfNegative;

        public DataLabels DataLabels
        {
            get { return _dlbls; }
            set
            {
                this._dlbls = value;
                this.NotifyPropertyChanged("DataLabels");
            }
        }
        private DataLabels _dlbls;


        #region INumericValuesProvider Members

        /// <summary>
        /// Values must be set before this is called, because the result is read straight from its
        /// NumericValues.
        /// </summary>
        IEnumerable<NumericValue> INumericValuesProvider.GetValues()
        {
            return Values.NumericValues;
        }

        /// <summary>
        /// Occurs when series value is changed.
        /// </summary>
        public event EventHandler ValueChanged
        {
            // A lock-free add. The loop snapshots dh into t and builds the combined delegate.
            // CompareExchange stores it only if dh still equals t. If another thread changed dh in
            // the meantime, m receives the newer value and the loop retries with it.
            add
            {
                EventHandler m = dh;
                EventHandler t;
                do
                {
                    t = m;
                    EventHandler m2 = (EventHandler)Delegate.Combine(t, value);
                    m = System.Threading.Interlocked.CompareExchange(ref dh, m2, t);
                } while (m != t);
            }
            // Uses the same retry loop with Delegate.Remove; removing a handler that is not in the
            // list leaves the list unchanged.
            remove
            {
                EventHandler m = dh;
                EventHandler t;
                do
                {
                    t = m;
                    EventHandler m2 = (EventHandler)Delegate.Remove(t, value);
                    m = System.Threading.Interlocked.CompareExchange(ref dh, m2, t);
                } while (m != t);
            }
        }
        private EventHandler dh;

        /// <summary>
        /// Passes on the data source's sender and arguments unchanged, so handlers receive the data
        /// source as the sender, not this series.
        /// </summary>
        private void dataSource_ValueChanged(object sender, EventArgs e)
        {
            if (dh != null)
                dh(sender, e);
        }


        #endregion


        /// <summary>
        /// ReadXmlBase consumes the elements common to all series first. The reads that follow
        /// expect the remaining children in exactly this order, and each while loop stops at the
        /// first element with a different name.
        /// </summary>
        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext ctx = context.Read("ser"))
            {
                ReadXmlBase(ctx);
                // Sets the field directly, so no InvertIfNegative change notification is raised
                // during reading.
                _invertIfNegative = ctx.ReadOptionalElementBooleanAttribute("invertIfNegative", "val", false, true);
                PictureOptions = ctx.ReadOptionalElement<PictureOptions>("pictureOptions");
                // The collection is cleared before reading so that reading twice replaces the data
                // points instead of appending to them.
                DataPoints.Clear();
                while (ctx.ReaderLocalName == "dPt")
                    DataPoints.Add(ctx.ReadElement<DataPoint>());
                DataLabels = ctx.ReadOptionalElement<DataLabels>("dLbls");
                TrendLines.Clear();
                while (ctx.ReaderLocalName == "trendline")
                    TrendLines.Add(ctx.ReadElement<TrendLine>());
                ErrorBars = ctx.ReadOptionalElement<ErrorBars>("errBars");
                Categories = DataSource.ReadOptionalDataSource("cat", ctx);
                // Assigned through the property setter, so the ValueChanged forwarding moves to
                // the newly read source.
                Values = NumericDataSource.ReadNumericDataSource("val", ctx);
                Shape = ctx.ReadOptionalElementEnumAttribute<ChartShape>("shape");
                // A bubble3D element is skipped if present; it is neither stored nor written back
                // by WriteXmlCore.
                ctx.EatIf("bubble3D");
                Extension = ctx.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext ctx = context.Write("ser"))
            {
                WriteXmlBase(ctx);
                // The false argument matches the default used when reading this element.
                ctx.WriteOptionalElementBooleanAttribute("invertIfNegative", _invertIfNegative, false);
                ctx.WriteOptionalElement(PictureOptions);
                // Data points are written in collection order, which is the order they were read
                // or added, not sorted by index.
                foreach (IOfficeXmlSerializable pt in _dPts)
                    ctx.WriteElement(pt);
                ctx.WriteOptionalElement(DataLabels);
                foreach (TrendLine tl in TrendLines)
                    ctx.WriteElement(tl);
                ctx.WriteOptionalElement(ErrorBars);
                WriteOptionalNumericDataSource("cat", Categories, ctx);
                WriteNumericDataSource("val", Values, ctx);
                ctx.WriteOptionalElementEnumAttribute<ChartShape>("shape", Shape);
                ctx.WriteOptionalElement(Extension);
            }
        }


        /// <summary>
        /// A linear scan that returns the first point whose Index matches, or null when no override
        /// exists for that index.
        /// </summary>
        internal DataPoint GetDataPoint(int index)
        {
            if (DataPoints == null)
                return null;
            foreach (DataPoint pt in DataPoints)
                if (pt.Index == index)
                    return pt;
            return null;
        }

        /// <summary>
        /// For example, if no point has index 3, a new DataPoint(3) is appended to the end of the
        /// collection and returned. Later calls with index 3 then return that same object.
        /// </summary>
        internal DataPoint EnsureDataPoint(int index)
        {
            foreach (DataPoint pt in DataPoints)
                if (pt.Index == index)
                    return pt;
            DataPoint dPoint = new DataPoint(index);
            DataPoints.Add(dPoint);
            return dPoint;
        }
    }
}
