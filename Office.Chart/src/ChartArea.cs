/*
 * Models a chart's chartSpace part. ChartArea keeps every chart-level setting in private fields
 * and exposes most of them as properties that raise PropertyChanged. Its explicit
 * IOfficeXmlSerializable methods convert those fields to and from a chartSpace XML element.
 * ReadXml and WriteXml walk the same elements in the same sequence, with the nested chart element
 * in the middle, so a value read at one point is written back at the matching point. User-drawn
 * shapes live in a separate package part joined by a relationship id, which ReadXml follows and
 * WriteXml recreates; PlotArea, ShapeProperties and View3D create values on demand, which changes
 * what WriteXml emits.
 */
using Office.Core.Serialization;
using System.Collections.Generic;
using System.Windows.Markup;
using Office.Drawing.Serialization;
using Office.Drawing;
using Office.Chart.Serialization;
using System;
using System.ComponentModel;
using System.IO.Packaging;

namespace Office.Chart
{
    /// <summary>
    /// In XAML, content placed directly inside a ChartArea element is assigned to PlotArea.
    /// </summary>
    [ContentProperty("PlotArea")]
    public class ChartArea : IOfficeXmlSerializable, INotifyPropertyChanged, IShape
    {
        /// <summary>
        /// Both lists are readonly and created here, so they are never null; ReadXml clears the
        /// pivot list before refilling it, while user shapes read from a file are only appended.
        /// </summary>
        private readonly List<PivotFormat> _pivotFormats = new List<PivotFormat>();
        private readonly List<DrawingAnchor> _userShapes = new List<DrawingAnchor>();
        private bool _autoTitleDeleted;
        private Surface _backWall;
        private ColorMapping _clrMapOvr;
        /// <summary>
        /// Starts with a default ChartStyle, and the Style setter refuses null, so WriteXml can
        /// read Style.Index without a null check.
        /// </summary>
        private ChartStyle _chartStyle = new ChartStyle();
        private bool _date1904;
        private DisplayBlanksAs _dispBlanksAs;
        private ExtensionElement _extension;
        private Surface _floor;
        private string _lang;
        private Legend _legend;
        private PivotSource _pivotSource;
        private PlotArea _plotArea;
        private bool _plotVisOnly;

        private PrintSettings _printSettings;
        private Protection _protection;
        private bool _roundedCorners;
        private bool _showDLblsOverMax;
        private Surface _sideWall;
        private ShapeProperties _spPr;
        private Theme _theme;
        private Title _title;
        private TextBody _txPr;
        private View3D _view3D;
        /// <summary>
        /// Has no public property; it is only carried from ReadXml to WriteXml so the element
        /// survives a round trip.
        /// </summary>
        private ExternalData externalData;

        /// <summary>
        /// Values with a property go through its setter and raise PropertyChanged, while date1904,
        /// pivotSource, autoTitleDeleted, plotVisOnly, showDLblsOverMax and externalData are stored
        /// straight into fields with no event.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var chartSpaceContext = context.Read("chartSpace"))
            {
                _date1904 = chartSpaceContext.ReadOptionalElementBooleanAttribute("date1904", false);
                Language = chartSpaceContext.ReadOptionalElementStringAttribute("lang", "val");
                RoundedCorners = chartSpaceContext.ReadOptionalElementBooleanAttribute("roundedCorners", false);
                // A missing style element leaves the current Style in place, since passing null to
                // the Style setter would throw.
                ChartStyle style = chartSpaceContext.ReadOptionalElement<ChartStyle>("style");
                if (style != null) Style = style;
                ColorMapOverride = chartSpaceContext.ReadOptionalElementAs<ColorMapping>("clrMapOvr");
                _pivotSource = chartSpaceContext.ReadOptionalElement<PivotSource>("pivotSource");
                Protection = chartSpaceContext.ReadOptionalElement<Protection>("protection");
                using (var chart = chartSpaceContext.Read("chart"))
                {
                    Title = chart.ReadOptionalElement<Title>("title");
                    _autoTitleDeleted = chart.ReadOptionalElementBooleanAttribute("autoTitleDeleted", "val", false, true);
                    // Cleared first so reading into an existing instance replaces the pivot
                    // formats instead of adding to them.
                    _pivotFormats.Clear();
                    _pivotFormats.AddRange(chartSpaceContext.ReadElements<PivotFormat>("pivotFmts", "pivotFmt"));
                    // Stores null when view3D is absent; the getter may still create one later if
                    // the plot area holds a 3D chart.
                    View3D = chart.ReadOptionalElement<View3D>("view3D");
                    Floor = chart.ReadOptionalElementAs<Surface>("floor");
                    SideWall = chart.ReadOptionalElementAs<Surface>("sideWall");
                    BackWall = chart.ReadOptionalElementAs<Surface>("backWall");
                    // A null stored here is replaced by an empty PlotArea the next time the getter
                    // runs.
                    PlotArea = chart.ReadOptionalElement<PlotArea>("plotArea");
                    // The factory passes this chart area into the Legend constructor for the
                    // legend that gets read.
                    Legend = chart.ReadOptionalElement<Legend>("legend", () => new Legend(this));
                    _plotVisOnly = chart.ReadOptionalElementBooleanAttribute("plotVisOnly", false, false);
                    DisplayBlanksAs = chart.ReadOptionalElementEnumAttribute<DisplayBlanksAs>("dispBlanksAs", "val",
                                                                                              DisplayBlanksAs.Zero,
                                                                                              DisplayBlanksAs.Zero);
                    _showDLblsOverMax = chart.ReadOptionalElementBooleanAttribute("showDLblsOverMax", false);
                    chart.WarnIf("crtExt");
                }
                ShapeProperties = chartSpaceContext.ReadOptionalElement<ShapeProperties>("spPr");
                TextProperties = chartSpaceContext.ReadOptionalElementAs<TextBody>("txPr");
                externalData = chartSpaceContext.ReadOptionalElement<ExternalData>("externalData");
                PrintSettings = chartSpaceContext.ReadOptionalElement<PrintSettings>("printSettings");
                // Detected by the reader's current local name; when present, its relationship id
                // attribute leads to a separate part that holds the shapes.
                if (chartSpaceContext.ReaderLocalName == "userShapes")
                {
                    using (var userShapesWrapper = chartSpaceContext.Read("userShapes"))
                    {
                        string relId =
                            userShapesWrapper.GetString(OfficeConstants.RelationshipNamespace + "id");
                        PackageRelationship rel = context.Part.GetRelationship(relId);
                        using (var relContext = userShapesWrapper.OpenRelatedContext(rel, "http://schemas.openxmlformats.org/drawingml/2006/chart"))
                        using (var userShapesContext = relContext.Read("userShapes"))
                        {
                            // ReadAnchor returns null once no further anchor can be read, which
                            // ends the loop; each anchor is appended to UserShapes, so shapes
                            // already in the list stay.
                            DrawingAnchor shape;
                            while ((shape = DrawingAnchor.ReadAnchor(userShapesContext)) != null) UserShapes.Add(shape);
                        }
                    }
                }
                Extension = chartSpaceContext.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        /// <summary>
        /// Writes chartSpace in the same order ReadXml consumes it, declaring the drawing namespace
        /// once on the root element.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext chartSpaceContext = context.Write("chartSpace"))
            {
                chartSpaceContext.DeclareNamespace(DrawingConstants.DrawingNamespace);
                chartSpaceContext.WriteOptionalElementBooleanAttribute("date1904", Date1904, false);
                chartSpaceContext.WriteOptionalElementStringAttribute("lang", Language);
                chartSpaceContext.WriteOptionalElementBooleanAttribute("roundedCorners", RoundedCorners, false);
                // A style whose Index is 2 is left out, even if a style element with that index
                // was read from the file.
                if (Style.Index != 2) chartSpaceContext.WriteOptionalElement(Style);
                chartSpaceContext.WriteOptionalElementAs(ColorMapOverride, "clrMapOvr");
                chartSpaceContext.WriteOptionalElement(_pivotSource);
                chartSpaceContext.WriteOptionalElement(Protection);
                using (WriteContext chartContext = chartSpaceContext.Write("chart"))
                {
                    chartContext.WriteOptionalElement(Title);
                    chartContext.WriteOptionalElementBooleanAttribute("autoTitleDeleted", AutoTitleDeleted, false);
                    if (_pivotFormats.Count > 0)
                    {
                        using (WriteContext pivotFormatsContext = chartSpaceContext.Write("pivotFmts"))
                            pivotFormatsContext.WriteElements(_pivotFormats);
                    }
                    // Reading View3D here can create one when the plot area contains an I3DChart,
                    // so a view3D element is written for 3D charts even if none was read.
                    chartContext.WriteOptionalElement(View3D);
                    chartContext.WriteOptionalElementAs(Floor, "floor");
                    chartContext.WriteOptionalElementAs(SideWall, "sideWall");
                    chartContext.WriteOptionalElementAs(BackWall, "backWall");
                    // The PlotArea getter never returns null, so this call always gets a value, an
                    // empty PlotArea if none was set.
                    chartContext.WriteOptionalElement(PlotArea);
                    chartContext.WriteOptionalElement(Legend);
                    chartContext.WriteOptionalElementBooleanAttribute("plotVisOnly", _plotVisOnly, false);
                    chartContext.WriteOptionalElementEnumAttribute("dispBlanksAs", "val", DisplayBlanksAs,
                                                                   DisplayBlanksAs.Zero, DisplayBlanksAs.Zero);
                    chartContext.WriteOptionalElementBooleanAttribute("showDLblsOverMax", _showDLblsOverMax, false);
                    chartContext.WarnIf("crtExt");
                }
                // Likewise the ShapeProperties getter creates an empty instance when none is set,
                // so this call never receives null.
                chartSpaceContext.WriteOptionalElement(ShapeProperties);
                chartSpaceContext.WriteOptionalElementAs(TextProperties, "txPr");
                chartSpaceContext.WriteOptionalElement(externalData);
                chartSpaceContext.WriteOptionalElement(PrintSettings);
                // The shapes go to a new related part: its URI comes from GetAvailableUri with the
                // drawing{0} pattern, the relationship has the chartUserShapes type, and the part
                // has the chartshapes content type.
                if (UserShapes != null && UserShapes.Count > 0)
                {
                    using (var relatedContext = chartSpaceContext.CreateRelatedContext(ChartConstants.ChartNamespace,
                                                                                        chartSpaceContext.GetAvailableUri("../drawings/drawing{0}.xml"),
                                                                                        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes",
                                                                                        "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml"))
                    {
                        using (var userShapesContext = relatedContext.Write("userShapes"))
                        {
                            foreach (var shape in UserShapes)
                                userShapesContext.WriteElement(shape);
                        }
                        // Written inside the related context's scope because it needs the
                        // relationship Id created by CreateRelatedContext; this element is what
                        // ReadXml later follows to find the shapes.
                        using (var userShapesRelContext = chartSpaceContext.Write("userShapes"))
                        {
                            userShapesRelContext.SetString(OfficeConstants.RelationshipNamespace + "id", relatedContext.Relationship.Id);
                        }
                    }
                }
                chartSpaceContext.WriteOptionalElement(Extension);
            }
        }

        /// <summary>
        /// Not touched by ReadXml or WriteXml; it is only stored and announced through
        /// PropertyChanged.
        /// </summary>
        public Theme Theme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                notifyPropertyChanged("Theme");
            }
        }

        public Title Title
        {
            get { return _title; }
            set
            {
                _title = value;
                notifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Unlike most properties here, this setter raises no PropertyChanged; AutoTitleDeleted and
        /// PlotVisibleOnly behave the same way.
        /// </summary>
        public bool Date1904
        {
            get { return _date1904; }
            set { _date1904 = value; }
        }

        public PrintSettings PrintSettings
        {
            get { return _printSettings; }
            set
            {
                _printSettings = value;
                notifyPropertyChanged("PrintSettings");
            }
        }

        public TextBody TextProperties
        {
            get { return _txPr; }
            set
            {
                _txPr = value;
                notifyPropertyChanged("TextProperties");
            }
        }

        public Surface Floor
        {
            get { return _floor; }
            set
            {
                _floor = value;
                notifyPropertyChanged("Floor");
            }
        }

        public Surface SideWall
        {
            get { return _sideWall; }
            set
            {
                _sideWall = value;
                notifyPropertyChanged("SideWall");
            }
        }

        public Surface BackWall
        {
            get { return _backWall; }
            set
            {
                _backWall = value;
                notifyPropertyChanged("BackWall");
            }
        }

        public Legend Legend
        {
            get { return _legend; }
            set
            {
                _legend = value;
                notifyPropertyChanged("Legend");
            }
        }

        /// <summary>
        /// Created lazily, so the getter never returns null, even after null was assigned; the lazy
        /// creation itself raises no PropertyChanged.
        /// </summary>
        public PlotArea PlotArea
        {
            get
            {
                if (_plotArea == null)
                    _plotArea = new PlotArea();
                return _plotArea;
            }
            set
            {
                _plotArea = value;
                notifyPropertyChanged("PlotArea");
            }
        }

        /// <summary>
        /// When no View3D is set, a new one is created if any chart in PlotArea.Charts implements
        /// I3DChart; otherwise null is returned. The getter also forces PlotArea to exist. Example:
        /// a plot area holding one I3DChart and one other chart yields a fresh View3D, while one
        /// with no I3DChart yields null.
        /// </summary>
        public View3D View3D
        {
            get
            {
                if (_view3D == null)
                {
                    foreach (var chart in PlotArea.Charts)
                    {
                        if (chart is I3DChart)
                        {
                            _view3D = new View3D();
                        }
                    }
                }
                return _view3D;
            }
            set
            {
                _view3D = value;
                notifyPropertyChanged("View3D");
            }
        }


        public Protection Protection
        {
            get { return _protection; }
            set
            {
                _protection = value;
                notifyPropertyChanged("Protection");
            }
        }

        public ExtensionElement Extension
        {
            get { return _extension; }
            set
            {
                _extension = value;
                notifyPropertyChanged("Extension");
            }
        }

        /// <summary>
        /// Getter-only over the readonly list: callers add or remove anchors on the list directly,
        /// and those changes raise no PropertyChanged.
        /// </summary>
        public List<DrawingAnchor> UserShapes
        {
            get { return _userShapes; }
        }


        public bool DataLabelsOverMaximum
        {
            get { return _showDLblsOverMax; }
            set
            {
                _showDLblsOverMax = value;
                notifyPropertyChanged("DataLabelsOverMaximum");
            }
        }

        public bool RoundedCorners
        {
            get { return _roundedCorners; }
            set
            {
                _roundedCorners = value;
                notifyPropertyChanged("RoundedCorners");
            }
        }

        public string Language
        {
            get { return _lang; }
            set
            {
                _lang = value;
                notifyPropertyChanged("Language");
            }
        }

        /// <summary>
        /// Rejects null with ArgumentNullException, which keeps Style.Index safe to read in
        /// WriteXml.
        /// </summary>
        public ChartStyle Style
        {
            get { return _chartStyle; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                _chartStyle = value;
                notifyPropertyChanged("Style");
            }
        }

        public bool AutoTitleDeleted
        {
            get { return _autoTitleDeleted; }
            set { _autoTitleDeleted = value; }
        }

        public bool PlotVisibleOnly
        {
            get { return _plotVisOnly; }
            set { _plotVisOnly = value; }
        }

        public DisplayBlanksAs DisplayBlanksAs
        {
            get { return _dispBlanksAs; }
            set
            {
                _dispBlanksAs = value;
                notifyPropertyChanged("DisplayBlanksAs");
            }
        }

        public ColorMapping ColorMapOverride
        {
            get { return _clrMapOvr; }
            set
            {
                _clrMapOvr = value;
                notifyPropertyChanged("ColorMapOverride");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same lazy pattern as PlotArea: an empty ShapeProperties is created on first read when
        /// none is set.
        /// </summary>
        public ShapeProperties ShapeProperties
        {
            get
            {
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

        /// <summary>
        /// Each notifying setter calls this after storing the value, with no check that the value
        /// changed, so assigning the same value again still raises the event.
        /// </summary>
        private void notifyPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
