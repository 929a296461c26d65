using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// Represents the base class that contains data about charts.
    /// </summary>
    public abstract class AreaChartBase
        : ChartBase, IDataLabelsOwner
    {
        /// <summary>
        /// The variable that contains whether each series's color is varied.
        /// </summary>
        private bool varyColors = true;
        /// <summary>
        /// The variable that contains the data labels.
        /// </summary>
        private DataLabels dlbls;
        /// <summary>
        /// The variable that contains the drop lines.
        /// </summary>
        private ChartLines dropLines;
        /// <summary>
        /// The variable that contains the grouping.
        /// </summary>
        private Grouping grouping;

        #region Public Properties ------------------------------------
        /// <summary>
        /// Gets the collection of all categories.
        /// </summary>
        public DataSource Categories
        {
            get
            {
                // With no series there is nothing to take categories from, so callers must handle
                // null.
                if (Series.Count == 0)
                {
                    // any series are not existed.
                    return null;
                }

                // Only the first series supplies the categories; later series are assumed to share
                // them.
                AreaSeries series = Series[0];
                DataSource address = series.Categories;

                // A series without category references gets generated labels instead, one per data
                // point.
                if (address == null)
                {
                    // The count comes from the display information for the current grouping, so an
                    // unsupported grouping throws here.
                    int count
                        = GetDisplayInformation().Count;
                    // Builds a literal of consecutive labels starting at 1; with three points it
                    // yields 1, 2 and 3.
                    return StringLiteral.NewStringLiteral(
                        1, count);
                }

                return address;
            }
        }
        /// <summary>
        /// Gets or sets a drop lines.
        /// </summary>
        public ChartLines DropLines
        {
            get
            {
                return dropLines;
            }
            set
            {
                this.dropLines = value;
                NotifyPropertyChanged("DropLines");
            }
        }

        /// <summary>
        /// Gets or sets a Data Labels property.
        /// </summary>
        public DataLabels DataLabels
        {
            get
            {
                return this.dlbls;
            }
            set
            {
                this.dlbls = value;
                NotifyPropertyChanged("DataLabels");
            }
        }
        /// <summary>
        /// Gets or sets a grouping of this area chart.
        /// </summary>
        public Grouping Grouping
        {
            get
            {
                return this.grouping;
            }
            set
            {
                this.grouping = value;
                NotifyPropertyChanged("Grouping");
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether each series's
        /// color is varied positions.
        /// </summary>
        public bool VaryColors
        {
            get
            {
                return this.varyColors;
            }
            set
            {
                this.varyColors = value;
                NotifyPropertyChanged("VaryColors");
            }
        }

        /// <summary>
        /// The series collection that contains the AreaSeries objects
        /// that expresses the Area chart.
        /// </summary>		
        public ObservableCollection<AreaSeries> Series
        {
            get
            {
                if (_series == null)
                {
                    // The collection is created lazily on first access, so the handler below is
                    // attached exactly once.
                    _series = this.CreateSeriesCollection<AreaSeries>();
                    // Each added series is subscribed so its value changes raise Categories;
                    // removed series are unsubscribed so they stop raising it.
                    _series.CollectionChanged
                        += delegate(object sender,
                        NotifyCollectionChangedEventArgs args)
                    {
                        if (args.NewItems != null)
                        {
                            foreach (AreaSeries newItem in args.NewItems)
                            {
                                newItem.ValueChanged
                                    += OnSeriesChanged;
                            }
                        }
                        if (args.OldItems != null)
                        {
                            foreach (AreaSeries oldItem in args.OldItems)
                            {
                                oldItem.ValueChanged
                                    -= OnSeriesChanged;
                            }
                        }
                    };
                }

                return _series;
            }
        }

        /// <summary>
        /// The variable that contains information about the charts series.
        /// </summary>
        private ObservableCollection<AreaSeries> _series;

        /// <summary>
        /// Notifies that the categories have changed when a series
        /// value changes.
        /// </summary>
        void OnSeriesChanged(object sender, EventArgs args)
        {
            // Categories is computed from the first series, so any series change may change it.
            NotifyPropertyChanged("Categories");
        }
        #endregion
        #region Protected Methods ---------------------------------

        /// <summary>
        /// Reads data from a XML stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for reader to chart.
        /// </param>
        protected void ReadXmlBase(ReadContext context)
        {
            // The schema fixes the child order, so grouping and varyColors must be read before the
            // series and the series before dLbls and dropLines.
            Grouping
                = context.ReadOptionalElementEnumAttribute<Grouping>(
                    "grouping", Grouping.Standard);
            // Set through the field, so reading raises no VaryColors change notification.
            this.varyColors = ChartHelper.ReadVaryColors(context);

            // Clearing first keeps a second read from appending to series left by an earlier one.
            Series.Clear();
            // Every consecutive ser element is consumed; the loop stops at the first element of
            // another name.
            while (context.ReaderLocalName == "ser")
            {
                AreaSeries series = new AreaSeries();
                series.ReadXmlCore(context);
                Series.Add(series);
            }

            DataLabels = context.ReadOptionalElement<DataLabels>("dLbls");
            DropLines = context.ReadOptionalElementAs<ChartLines>
                ("dropLines");
        }

        /// <summary>
        /// Writes data from a XML stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for writter to chart.
        /// </param>
        protected void WriteXmlBase(WriteContext context)
        {
            // Written in the same order as read, which the schema requires.
            context.WriteOptionalElementEnumAttribute<Grouping>(
                "grouping", this.Grouping);
            ChartHelper.WriteVaryColors(context, this.VaryColors);
            foreach (AreaSeries series in Series)
            {
                series.WriteXmlCore(context);
            }
            context.WriteOptionalElement(DataLabels);
            context.WriteOptionalElementAs(DropLines,
                "dropLines");
        }
        #endregion

        #region internal ------------------------------------

        /// <summary>
        /// Creates a display data information object.
        /// </summary>
        /// <returns>
        /// A new instance of display data information object.
        /// </returns>
        internal Internals.INumericChartDisplayInformation GetDisplayInformation()
        {
            // Each grouping has its own way of measuring the series; any other grouping value
            // throws NotSupportedException.
            switch (Grouping)
            {
                case Grouping.Standard:
                    return new Internals.ClusteredDisplayInformation(
                        Series);
                case Grouping.Stacked:
                    return new Internals.StackedDisplayInformation(
                        Series);
                case Grouping.PercentStacked:
                    return new
                        Internals.PercentStackedDisplayInformation(
                        Series);
                default:
                    throw new NotSupportedException();
            }
        }
        #endregion
    }
}
