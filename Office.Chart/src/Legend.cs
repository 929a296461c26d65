using System.Collections.ObjectModel;
using System.ComponentModel;

using Office.Drawing;
using Office.Core.Serialization;

namespace Office.Chart {
    /// <summary>
    /// Represents the legend of a chart
    /// </summary>
    public class Legend : IOfficeXmlSerializable, INotifyPropertyChanged, IShape {
        #region Variables
        private ExtensionElement _extension;
        /// <summary>
        /// The collection is created once and never replaced, so bindings to Entries stay attached.
        /// Its changes surface through the collection's own events rather than through
        /// PropertyChanged.
        /// </summary>
        private readonly ObservableCollection<LegendEntry> _entries = new ObservableCollection<LegendEntry>();
        private readonly ChartArea _chart;
        private Layout _layout;
        private bool _overlay        = false;
        /// <summary>
        /// Right matches the fallback used when reading and writing the legendPos element. Keep
        /// these in agreement.
        /// </summary>
        private LegendPosition _legendPos = LegendPosition.Right;
        private ShapeProperties _spPr;
        private TextBody _txPr;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Legend"/> class.
        /// </summary>
        public Legend() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Legend"/> class.
        /// </summary>
        public Legend(ChartArea chart) {
            // Series depends on the chart given here. The parameterless constructor leaves it
            // unset.
            _chart = chart;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/Sets the extension.
        /// </summary>
        /// <remarks>
        /// Extensions are used to extend
        /// the chart specification for
        /// applications to include
        /// elements and attributes that
        /// are not defined within the
        /// chart specification itself.
        /// </remarks>
        /// <value>The extension.</value>
        public ExtensionElement Extension {
            get { return _extension; }
            set {
                this._extension = value;
                this.notifyPropertyChanged("Extension");
            }
        }
        /// <summary>
        /// Gets/Sets whether the legend should
        /// overlay the chart.
        /// </summary>
        /// <value><see langword="true"/> when the legend should overlay the chart, otherwise; <see langword="false"/>.</value>
        public bool Overlay {
            get { return _overlay; }
            set {
                this._overlay = value;
                this.notifyPropertyChanged("Overlay");
            }
        }
        /// <summary>
        /// Gets the legend entries parent
        /// collection.
        /// </summary>
        /// <value>The legend entries parent collection.</value>
        public ObservableCollection<LegendEntry> Entries {
            get { return _entries; }
        }
        /// <summary>
        /// Gets/Sets the position of the legend.
        /// </summary>
        public LegendPosition Position {
            get { return _legendPos; }
            set {
                _legendPos = value;
                this.notifyPropertyChanged("Position");
            }
        }
        /// <summary>
        /// Gets/Sets the manual placement of the
        /// legend.
        /// </summary>
        public Layout Layout {
            get { return this._layout; }
            set {
                this._layout = value;
                this.notifyPropertyChanged("Layout");
            }
        }
        /// <summary>
        /// Gets/Sets the shape properties of the
        /// legend.
        /// </summary>
        public ShapeProperties ShapeProperties {
            get { return _spPr; }
            set {
                _spPr = value;
                this.notifyPropertyChanged("ShapeProperties");
            }
        }
        /// <summary>
        /// Gets/Sets text properties for the
        /// legend. (Properties like font
        /// size, boldness).
        /// </summary>
        public TextBody TextProperties {
            get { return this._txPr; }
            set {
                _txPr = value;
                this.notifyPropertyChanged("TextProperties");
            }
        }
        /// <summary>
        /// Gets the underlying series of this legend.
        /// </summary>
        /// <value>The underlying series.</value>
        public object Series {
            // Only the first chart of the plot area is consulted, even when the plot area holds
            // several. The result is typed as object because each chart family exposes its own
            // series type. Chart kinds not listed below yield null.
            get {
                if(this._chart == null || this._chart.PlotArea.Charts.Count == 0)
                    return null;
                ChartBase chart = this._chart.PlotArea.Charts[0];
                if(chart == null)
                    return null;
                if(chart is BarChartBase)
                    return ((BarChartBase)chart).Series;
                else if(chart is LineChartBase)
                    return ((LineChartBase)chart).Series;
                else if(chart is AreaChartBase)
                    return ((AreaChartBase)chart).Series;
                else if(chart is PieChartBase)
                    return ((PieChartBase)chart).Series;
                else if(chart is ScatterChart)
                    return ((ScatterChart)chart).Series;
                else
                    return null;
            }
        }
        #endregion

        #region IOfficeXmlSerializable Members
        /// <summary>
        /// Elements are read one after another in this fixed order. It must match the order in the
        /// document and the order WriteXml emits them.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context) {
            using(ReadContext reader = context.Read("legend")) {
                // Assigned through the field, so no Position change is raised. The same goes for
                // _txPr below, while the other values go through their setters and notify.
                this._legendPos = reader.ReadOptionalElementEnumAttribute("legendPos", "val", LegendPosition.Right, LegendPosition.Right);
                // Cleared first so that reading into an existing legend replaces its entries
                // instead of appending to them.
                this.Entries.Clear();
                foreach(var entry in reader.ReadOptionalWhile<LegendEntry>("legendEntry"))
                    Entries.Add(entry);
                this.Layout = reader.ReadOptionalElement<Layout>("layout");
                this.Overlay = reader.ReadOptionalElementBooleanAttribute("overlay", false);
                this.ShapeProperties = reader.ReadOptionalElement<ShapeProperties>("spPr");
                this._txPr = reader.ReadOptionalElementAs<TextBody>("txPr");
                this.Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }
        /// <summary>
        /// Every legend entry is written as it stands. The optional elements follow in the same
        /// order ReadXml expects.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context) {
            using(WriteContext writer = context.Write("legend")) {
                writer.WriteOptionalElementEnumAttribute("legendPos", "val", this._legendPos, LegendPosition.Right, LegendPosition.Right);
                foreach(LegendEntry entry in this.Entries)
                    writer.WriteElement(entry);
                writer.WriteOptionalElement(this.Layout);
                writer.WriteOptionalElementBooleanAttribute("overlay", Overlay);
                writer.WriteOptionalElement(this.ShapeProperties);
                writer.WriteOptionalElementAs(this._txPr, "txPr");
                writer.WriteOptionalElement(this.Extension);
            }
        }
        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Occurs when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void notifyPropertyChanged(string propertyName) { if(this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        #endregion
    }
}
