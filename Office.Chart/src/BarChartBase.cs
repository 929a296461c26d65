/*
 * Holds the settings and series shared by bar-style charts and moves them to and from chart XML.
 * Series live in a lazily created observable collection whose change handler subscribes to each
 * added series' ValueChanged event and unsubscribes removed ones, so a value change in any series
 * raises a Categories change notification. Categories come from the first series, or are generated
 * from the point count of the grouping-specific display information when that series has none.
 * ReadXmlBase and WriteXmlBase handle the elements in the same fixed order: barDir, grouping,
 * varyColors, the ser elements, then dLbls.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Markup;
using Office.Chart.Internals;
using Office.Core.Serialization;

namespace Office.Chart
{
    [ContentProperty("Series")]
    public abstract class BarChartBase : ChartBase, IDataLabelsOwner
    {
        #region constants
        private const BarGrouping defaultGrouping = BarGrouping.Standard;
        #endregion

        #region fields
        private BarGrouping _grouping;
        private ObservableCollection<BarSeries> _series;
        private BarDirection direction;
        private DataLabels dLbls;
        private bool varyColors;
        #endregion

        #region properties
        public bool VaryColors
        {
            get { return varyColors; }
            set
            {
                varyColors = value;
                NotifyPropertyChanged("VaryColors");
            }
        }

        /// <summary>
        /// Only the first series is consulted; the categories of later series are ignored. With no
        /// series the result is null. If the first series has no categories, a string literal is
        /// built from 1 and the point count that GetDisplayInformation reports for the current
        /// grouping, so for three points the call made is NewStringLiteral(1, 3).
        /// </summary>
        public DataSource Categories
        {
            get
            {
                if (Series.Count == 0) return null;
                BarSeries curr = Series[0];
                DataSource currCategories = curr.Categories;
                if (currCategories == null)
                {
                    int count = GetDisplayInformation().Count;
                    return StringLiteral.NewStringLiteral(1, count);
                }
                return currCategories;

            }
        }
        public DataLabels DataLabels
        {
            get { return dLbls; }
            set
            {
                dLbls = value;
                NotifyPropertyChanged("DataLabels");
            }
        }

        /// <summary>
        /// Created on first access so the CollectionChanged handler is attached exactly once,
        /// before any series can be added; a series added through this property therefore gets the
        /// ValueChanged subscription.
        /// </summary>
        public ObservableCollection<BarSeries> Series
        {
            get
            {
                if (_series == null)
                {
                    _series = CreateSeriesCollection<BarSeries>();
                    _series.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs args)
                    {
                        if (args.NewItems != null)
                        {
                            foreach (BarSeries curr in args.NewItems)
                            {
                                curr.ValueChanged += new EventHandler(OnSeriesChanged);
                            }
                        }
                        if (args.OldItems != null)
                        {
                            foreach (BarSeries curr in args.OldItems)
                            {
                                // Removing a new delegate instance still detaches the earlier
                                // subscription, because delegates compare equal when they share
                                // the same target and method.
                                curr.ValueChanged -= new EventHandler(OnSeriesChanged);
                            }
                        }
                    };
                }
                return _series;
            }
        }

        public BarGrouping Grouping
        {
            get { return _grouping; }
            set
            {
                _grouping = value;
                NotifyPropertyChanged("Grouping");
            }
        }

        public BarDirection Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                NotifyPropertyChanged("Direction");
                OnDirectionChanged(value);
            }
        }

        /// <summary>
        /// Hook for derived charts, called by the Direction setter after the property-changed
        /// notification, so the new value is already stored; it does nothing here.
        /// </summary>
        internal virtual void OnDirectionChanged(BarDirection direction) { }

        public Orientation PrimaryOrientation
        {
            get
            {
                // Bar gives horizontal; every other direction value gives vertical.
                // SecondaryOrientation returns the opposite of this property in both cases.
                if (Direction == BarDirection.Bar) return Orientation.Horizontal;
                else return Orientation.Vertical;
            }
        }

        public Orientation SecondaryOrientation
        {
            get
            {
                if (Direction == BarDirection.Bar) return Orientation.Vertical;
                else return Orientation.Horizontal;
            }
        }
        #endregion

        #region operations
        /// <summary>
        /// Expects the reader positioned at barDir; the order of reads must match the element order
        /// WriteXmlBase produces. Setting Direction through its property also triggers
        /// OnDirectionChanged, while varyColors is stored in the field without a notification.
        /// </summary>
        internal void ReadXmlBase(ReadContext c)
        {
            Direction = c.ReadElementEnumAttribute<BarDirection>("barDir", "val");
            Grouping = c.ReadOptionalElementEnumAttribute < BarGrouping>("grouping", "val",
                BarGrouping.Standard, BarGrouping.Standard);
            varyColors = ChartHelper.ReadVaryColors(c);
            // Consumes consecutive ser elements; each one is fully read before being added, and
            // adding it through Series hooks its ValueChanged event.
            while (c.ReaderLocalName == "ser")
            {
                BarSeries v = new BarSeries();
                v.ReadXmlCore(c);
                Series.Add(v);
            }
            // dLbls is read last, after the loop has consumed every ser element.
            DataLabels = c.ReadOptionalElement<DataLabels>("dLbls");
        }

        internal void WriteXmlBase(WriteContext context)
        {
            context.WriteElementEnumAttribute<BarDirection>("barDir", Direction);
            context.WriteOptionalElementEnumAttribute<BarGrouping>("grouping", Grouping,
                BarGrouping.Standard, BarGrouping.Standard);
            ChartHelper.WriteVaryColors(context, VaryColors);
            foreach (BarSeries curr in Series)
            {
                curr.WriteXmlCore(context);
            }
            context.WriteOptionalElement(DataLabels);
        }
        #endregion

        #region events
        private void OnSeriesChanged(object sender, EventArgs args)
        {
            NotifyPropertyChanged("Categories");
        }
        /// <summary>
        /// Maps the grouping to a display-information object built over the current series;
        /// Standard and Clustered share one case, and any value outside the four listed throws
        /// NotSupportedException.
        /// </summary>
        internal INumericChartDisplayInformation GetDisplayInformation()
        {
            switch (Grouping)
            {
                case BarGrouping.Standard: // Public API equals clustered.
                case BarGrouping.Clustered:
                    return new ClusteredDisplayInformation(Series);
                case BarGrouping.Stacked:
                    return new StackedDisplayInformation(Series);
                case BarGrouping.PercentStacked:
                    return new PercentStackedDisplayInformation(Series);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Lets other code in the assembly raise the same Categories notification that series value
        /// changes raise.
        /// </summary>
        internal void InvalidateCategories()
        {
            this.NotifyPropertyChanged("Categories");
        }

        #endregion

        #region ctor
        protected BarChartBase()
        {
        }
        #endregion
    }
}
