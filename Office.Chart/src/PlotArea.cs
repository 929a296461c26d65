/*
 * Holds a chart's plot area and converts it to and from the plotArea XML element. The plot area is
 * made of chart groups, the axes they share, layout, data table, shape properties and an extension
 * list. Reading walks the children in order: optional layout, then every chart-group element, then
 * every axis element, then data table, shape properties and extensions. Axes are registered with
 * an AxisResolver placed in the read context, and it is resolved only after the last axis has been
 * read. Before writing, prepareAxes adds to Axes any axis a chart returns that the list lacks, so
 * the axes written after the charts include those axes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Markup;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// ContentProperty marks Charts as the content property used by XAML markup.
    /// </summary>
    [ContentProperty("Charts")]
    public class PlotArea : IOfficeXmlSerializable, INotifyPropertyChanged, IShape
    {
        /// <summary>
        /// Both collections are readonly and created once: callers change their contents but never
        /// replace them. Those changes are reported by the collections' own change events, not by
        /// PlotArea's PropertyChanged.
        /// </summary>
        private readonly ObservableCollection<Axis> _axes = new ObservableCollection<Axis>();
        private readonly ObservableCollection<ChartBase> _charts = new ObservableCollection<ChartBase>();
        private DataTable _dataTable;
        /// <summary>
        /// Starts as an empty Layout, but ReadXml overwrites the field with the result of the
        /// optional read, bypassing the Layout setter's notification.
        /// </summary>
        private Layout _layout = new Layout();
        private ShapeProperties _spPr;


        public ObservableCollection<ChartBase> Charts
        {
            get { return _charts; }
        }
        public ObservableCollection<Axis> Axes
        {
            get { return _axes; }
        }
        public Layout Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                _layout = value;
                notifyPropertyChanged("Layout");
            }
        }
        public DataTable DataTable
        {
            get { return _dataTable; }
            set
            {
                _dataTable = value;
                notifyPropertyChanged("DataTable");
            }
        }
        public ExtensionList ExtensionList { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext itemContext = context.Read("plotArea"))
            {
                _layout = itemContext.ReadOptionalElement<Layout>("layout");

                // The resolver goes into the context data before any chart is read, and Resolve is
                // called only after every axis has been added to it.
                AxisResolver resolver = new AxisResolver();
                itemContext.AddData(resolver);
                bool valid = false;
                // Reads chart groups until the current element is not one of the sixteen names
                // below; that element ends the loop without being read.
                while (!valid)
                {
                    switch (itemContext.ReaderLocalName)
                    {
                        case "barChart":
                            Charts.Add(itemContext.ReadElement<BarChart>());
                            break;
                        case "bar3DChart":
                            _charts.Add(itemContext.ReadElement<Bar3DChart>());
                            break;
                        case "pie3DChart":
                            Charts.Add(itemContext.ReadElement<Pie3DChart>());
                            break;
                        case "area3DChart":
                            Charts.Add(itemContext.ReadElement<Area3DChart>());
                            break;
                        case "scatterChart":
                            _charts.Add(itemContext.ReadElement<ScatterChart>());
                            break;
                        case "surface3DChart":
                            _charts.Add(itemContext.ReadElement<Surface3DChart>());
                            break;
                        case "doughnutChart":
                            Charts.Add(itemContext.ReadElement<DoughnutChart>());
                            break;
                        case "line3DChart":
                            Charts.Add(itemContext.ReadElement<Line3DChart>());
                            break;
                        case "surfaceChart":
                            Charts.Add(itemContext.ReadElement<SurfaceChart>());
                            break;
                        case "stockChart":
                            Charts.Add(itemContext.ReadElement<StockChart>());
                            break;
                        case "ofPieChart":
                            Charts.Add(itemContext.ReadElement<OfPieChart>());
                            break;
                        case "radarChart":
                            Charts.Add(itemContext.ReadElement<RadarChart>());
                            break;
                        case "bubbleChart":
                            Charts.Add(itemContext.ReadElement<BubbleChart>());
                            break;
                        case "lineChart":
                            Charts.Add(itemContext.ReadElement<LineChart>());
                            break;
                        case "areaChart":
                            Charts.Add(itemContext.ReadElement<AreaChart>());
                            break;
                        case "pieChart":
                            Charts.Add(itemContext.ReadElement<PieChart>());
                            break;
                        default:
                            valid = true;
                            break;
                    }
                }
                bool valid2 = true;
                // Axes follow the same pattern: catAx, valAx, dateAx and serAx create the matching
                // Axis subtype, which reads itself from the current position and is then
                // registered with both the resolver and Axes. For example, the children layout,
                // barChart, lineChart, catAx, valAx, spPr give two charts and two axes, and
                // reading stops at spPr.
                while (valid2)
                {
                    Axis axis = null;
                    switch (itemContext.ReaderLocalName)
                    {
                        case "catAx": axis = new CategoryAxis(); break;
                        case "valAx": axis = new ValueAxis(); break;
                        case "dateAx": axis = new DateAxis(); break;
                        case "serAx": axis = new SeriesAxis(); break;
                        default: valid2 = false; break;
                    }
                    if (valid2)
                    {
                        // ReadXml is an explicit interface member, so the axis is cast to
                        // IOfficeXmlSerializable to call it.
                        IOfficeXmlSerializable serializable = axis;
                        serializable.ReadXml(itemContext);
                        resolver.AddAxis(axis);
                        Axes.Add(axis);
                    }
                }
                resolver.Resolve();
                // dTable is tried both before and after spPr, so either order is accepted; the
                // second read runs only when the first one left DataTable null.
                DataTable = itemContext.ReadOptionalElement<DataTable>("dTable");
                ShapeProperties = itemContext.ReadOptionalElement<ShapeProperties>("spPr");
                if (DataTable == null)
                    DataTable = itemContext.ReadOptionalElement<DataTable>("dTable");
                ExtensionList = itemContext.ReadOptionalElement<ExtensionList>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            // Runs before writing so that axes reachable only through charts are written too; it
            // also adds those axes to Axes for good.
            prepareAxes();
            using (WriteContext itemContext = context.Write("plotArea"))
            {
                itemContext.WriteOptionalElement(_layout);
                foreach (ChartBase chart in Charts)
                    itemContext.WriteElement(chart);
                foreach (Axis axis in Axes)
                    itemContext.WriteElement(axis);
                // ShapeProperties is read through its getter, which creates an empty instance when
                // none is set.
                itemContext.WriteOptionalElement(ShapeProperties);
                itemContext.WriteOptionalElement(DataTable);
                itemContext.WriteOptionalElement(ExtensionList);
            }
        }


        public ShapeProperties ShapeProperties
        {
            get
            {
                // Lazily creates an empty ShapeProperties, so this getter never returns null, and
                // reading it can change state without raising any notification.
                if (_spPr == null)
                    _spPr = new ShapeProperties();
                return _spPr;
            }
            set
            {
                _spPr = value;
                notifyPropertyChanged("ShapeProperties");
            }
        }

        private void prepareAxes()
        {
            foreach (ChartBase chart in Charts)
            {
                // Null axes are skipped, and the Contains check keeps an axis returned by two
                // charts from being added twice.
                foreach (Axis axis in chart.GetAxes())
                {
                    if (axis != null && !Axes.Contains(axis))
                    {
                        Axes.Add(axis);
                    }
                }
            }
        }
        private void notifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
