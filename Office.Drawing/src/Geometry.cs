/*
 * Models DrawingML shape geometry, font schemes, fill effects, effect styles and a built-in theme
 * set. Each of these reads and writes its own XML element through ReadContext and WriteContext.
 * Geometry.ReadGeometry picks a concrete geometry from the current element name, and that class
 * then opens the element itself in ReadXmlCore. PresetGeometry2D turns its preset type and first
 * adjust guide into a new WPF geometry; most presets fit a 100 by 100 box, while the star and
 * ribbon are built as path figures. BuiltInThemes loads a theme package embedded in the assembly
 * once per thread and serves its themes, colour schemes, font schemes and the theme named
 * "Office".
 */
namespace Office.Drawing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Office.Core.Serialization;
    using DrawingAnimations = System.Windows.Media.Animation;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The explicit interface methods forward to the internal abstract Core pair, so subclasses
    /// implement only ReadXmlCore and WriteXmlCore while outside callers see
    /// IOfficeXmlSerializable.
    /// </summary>
    public abstract class Geometry : IOfficeXmlSerializable
    {
        public abstract System.Windows.Media.Geometry WPFGeometry { get; }

        internal abstract void ReadXmlCore(ReadContext context);
        internal abstract void WriteXmlCore(WriteContext context);

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            this.ReadXmlCore(context);
        }
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            this.WriteXmlCore(context);
        }

        /// <summary>
        /// Dispatches on the local name of the element the reader is on; the chosen subclass's
        /// ReadXmlCore opens that element itself, so nothing is read here.
        /// </summary>
        internal static Geometry ReadGeometry(ReadContext context)
        {
            switch (context.ReaderLocalName)
            {
                case "custGeom":
                    var g1 = new CustomGeometry2D();
                    g1.ReadXmlCore(context);
                    return g1;
                case "prstGeom":
                    var g2 = new PresetGeometry2D();
                    g2.ReadXmlCore(context);
                    return g2;
                // Any other element name gives null without reading. Callers such as
                // GroupShapeProperties can then go on to the next optional child with the reader
                // where it was.
                default:
                    return null;
            }
        }
    }

    public class PresetGeometry2D : Geometry
    {
        /// <summary>
        /// A new instance starts as a rectangle until ReadXmlCore or the setter replaces the type.
        /// </summary>
        private ShapeType type = ShapeType.Rectangle;

        public ShapeType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        private ObservableCollection<GeometryGuide> _avLst;
        /// <summary>
        /// The getter creates an empty collection whenever the field is null, so it never returns
        /// null, even after null has been set.
        /// </summary>
        public ObservableCollection<GeometryGuide> AdjustValueList
        {
            get
            {
                if (this._avLst == null)
                    this._avLst = new ObservableCollection<GeometryGuide>();
                return this._avLst;
            }
            set { this._avLst = value; }
        }

        public override System.Windows.Media.Geometry WPFGeometry
        {
            get
            {
                // Every get builds a new WPF geometry from the current Type and guides, so changes
                // to either show on the next read.
                switch (this.Type)
                {
                    case ShapeType.Rectangle:
                        return new RectangleGeometry(new Rect(new Size(100, 100)));
                    case ShapeType.Star24:
                        // Needs at least one guide, or the indexer throws
                        // ArgumentOutOfRangeException. Example: formula "val 37500" becomes
                        // "37500", parsed with the invariant culture to 37500, then divided by
                        // 50000 to give 0.75, so the inner points lie at radius 37.5. Values of
                        // 50000 or more clamp to 1, which puts inner and outer points on one
                        // circle.
                        string adj1 = this.AdjustValueList[0].Formula.Replace("val ", "");
                        return GetStar(24, Math.Min(double.Parse(adj1, System.Globalization.CultureInfo.InvariantCulture) / 50000, 1));
                    case ShapeType.Star32:
                        // Same parse and clamp as Star24, but with 32 outer points.
                        string adj = this.AdjustValueList[0].Formula.Replace("val ", "");
                        return GetStar(32, Math.Min(double.Parse(adj, System.Globalization.CultureInfo.InvariantCulture) / 50000, 1));

                    // Both ribbon presets share one fixed path.
                    case ShapeType.Ribbon2:
                    case ShapeType.EllipseRibbon2:
                        return GetEllipseRibbon2();
                    case ShapeType.WedgeRectCallout:
                        // The callouts take the first guide's whole formula, prefix included, so
                        // they also need at least one guide.
                        string val = this.AdjustValueList[0].Formula;
                        return WedgeRectCallout(val);                        
                    case ShapeType.WedgeRoundRectCallout:
                        val = this.AdjustValueList[0].Formula;
                        return WedgeRoundRectCallout(val);
                    case ShapeType.Ellipse:
                        return new EllipseGeometry(new Rect(new Size(100, 100)));
                    // Any preset without its own case falls back to the plain 100 by 100
                    // rectangle.
                    default:
                        return new RectangleGeometry(new Rect(new Size(100, 100)));
                }
            }
        }

        /// <summary>
        /// prst is read with GetEnum, not an optional variant, while avLst may be missing. Guides
        /// are copied into a new collection; with no avLst the field is left null, and
        /// AdjustValueList later hands out an empty list.
        /// </summary>
        internal override void ReadXmlCore(ReadContext context)
        {
            using (var c = context.Read("prstGeom")) {
                this.Type = c.GetEnum<ShapeType>("prst");
                List<GeometryGuide> guides = c.ReadOptionalListElement<GeometryGuide>("avLst", "gd");
                if (guides != null) {
                    this._avLst = new ObservableCollection<GeometryGuide>();
                    foreach (var guide in guides)
                        this._avLst.Add(guide);
                }
                else
                    this._avLst = null;
            }
        }
        /// <summary>
        /// The avLst element is written even when empty, because AdjustValueList never returns
        /// null. A shape read without avLst is therefore written back with an empty one.
        /// </summary>
        internal override void WriteXmlCore(WriteContext context)
        {
            using (var c = context.Write("prstGeom")) {
                c.SetEnum<ShapeType>("prst", this.Type);
                using (var l = context.Write("avLst")) {
                    foreach (var guide in this.AdjustValueList)
                        l.WriteElement(guide);
                }
            }
        }

        /// <summary>
        /// Same 100 by 100 box as WedgeRectCallout, but with corner radii of 5 instead of 0.
        /// </summary>
        private static System.Windows.Media.Geometry WedgeRoundRectCallout(string val)
        {
            return new RectangleGeometry(new Rect(0, 0, 100, 100), 
                5, 5);
        }

        private static System.Windows.Media.Geometry WedgeRectCallout(string val)
        {
            return new RectangleGeometry(new Rect(0, 0, 100, 100), 
                0, 0);
        }

        /// <summary>
        /// Builds one closed, filled figure of 14 cubic Béziers that starts and ends at (0,144). It
        /// spans x from 0 to 247, not the 100 box, and is mirror-symmetric about x = 123.5: for
        /// example 51.75 and 195.25, or 27.54 and 219.46, each sum to 247.
        /// </summary>
        private static System.Windows.Media.Geometry GetEllipseRibbon2()
        {
            PathGeometry myPathGeometry = new System.Windows.Media.PathGeometry();

            PathFigure myPathFigure = new PathFigure();
            myPathFigure.StartPoint = new System.Windows.Point(0, 144);
            // The last segment already ends at the start point, so the closing edge added by
            // IsClosed has zero length.
            myPathFigure.IsClosed = true;
            myPathFigure.IsFilled = true;

            PathSegment mybezierSegment1 = new System.Windows.Media.BezierSegment(new System.Windows.Point(27.5417322834646, 137.309501312336), new System.Windows.Point(55.0834645669291, 132.857007874016), new System.Windows.Point(82.6251968503937, 130.642729658793), true);
            myPathFigure.Segments.Add(mybezierSegment1);
            System.Windows.Media.PathSegment mybezierSegment2 = new System.Windows.Media.BezierSegment(new System.Windows.Point(72.3335433070866, 122.116430446194), new System.Windows.Point(62.0418897637795, 113.590131233596), new System.Windows.Point(51.7502362204724, 105.063832020997), true);
            myPathFigure.Segments.Add(mybezierSegment2);
            System.Windows.Media.PathSegment mybezierSegment3 = new System.Windows.Media.BezierSegment(new System.Windows.Point(99.5834120734908, 98.3130708661417), new System.Windows.Point(147.416587926509, 98.3130708661417), new System.Windows.Point(195.249763779528, 105.063832020997), true);
            myPathFigure.Segments.Add(mybezierSegment3);
            System.Windows.Media.PathSegment mybezierSegment4 = new System.Windows.Media.BezierSegment(new System.Windows.Point(184.95811023622, 113.590131233596), new System.Windows.Point(174.666456692913, 122.116430446194), new System.Windows.Point(164.374803149606, 130.642729658793), true);
            myPathFigure.Segments.Add(mybezierSegment4);
            System.Windows.Media.PathSegment mybezierSegment5 = new System.Windows.Media.BezierSegment(new System.Windows.Point(191.916535433071, 132.857007874016), new System.Windows.Point(219.458267716535, 137.309501312336), new System.Windows.Point(247, 144), true);
            myPathFigure.Segments.Add(mybezierSegment5);
            System.Windows.Media.PathSegment mybezierSegment6 = new System.Windows.Media.BezierSegment(new System.Windows.Point(236.708346456693, 125.1456167979), new System.Windows.Point(226.416692913386, 106.291233595801), new System.Windows.Point(216.125039370079, 87.4368503937008), true);
            myPathFigure.Segments.Add(mybezierSegment6);
            System.Windows.Media.PathSegment mybezierSegment7 = new System.Windows.Media.BezierSegment(new System.Windows.Point(226.416692913386, 72.9575853018373), new System.Windows.Point(236.708346456693, 58.4784251968504), new System.Windows.Point(247, 43.9991601049869), true);
            myPathFigure.Segments.Add(mybezierSegment7);
            System.Windows.Media.PathSegment mybezierSegment8 = new System.Windows.Media.BezierSegment(new System.Windows.Point(229.749921259843, 39.8088188976378), new System.Windows.Point(212.499842519685, 36.4962729658793), new System.Windows.Point(195.249763779528, 34.0617322834646), true);
            myPathFigure.Segments.Add(mybezierSegment8);
            System.Windows.Media.PathSegment mybezierSegment9 = new System.Windows.Media.BezierSegment(new System.Windows.Point(195.249763779528, 24.3954855643045), new System.Windows.Point(195.249763779528, 14.729343832021), new System.Windows.Point(195.249763779528, 5.06309711286089), true);
            myPathFigure.Segments.Add(mybezierSegment9);
            System.Windows.Media.PathSegment mybezierSegment10 = new System.Windows.Media.BezierSegment(new System.Windows.Point(147.416587926509, -1.68766404199475), new System.Windows.Point(99.5834120734908, -1.68766404199475), new System.Windows.Point(51.7502362204724, 5.06309711286089), true);
            myPathFigure.Segments.Add(mybezierSegment10);
            System.Windows.Media.PathSegment mybezierSegment11 = new System.Windows.Media.BezierSegment(new System.Windows.Point(51.7502362204724, 14.729343832021), new System.Windows.Point(51.7502362204724, 24.3954855643045), new System.Windows.Point(51.7502362204724, 34.0617322834646), true);
            myPathFigure.Segments.Add(mybezierSegment11);
            System.Windows.Media.PathSegment mybezierSegment12 = new System.Windows.Media.BezierSegment(new System.Windows.Point(34.500157480315, 36.4962729658793), new System.Windows.Point(17.2500787401575, 39.8088188976378), new System.Windows.Point(0, 43.9991601049869), true);
            myPathFigure.Segments.Add(mybezierSegment12);
            System.Windows.Media.PathSegment mybezierSegment13 = new System.Windows.Media.BezierSegment(new System.Windows.Point(10.2916535433071, 58.4784251968504), new System.Windows.Point(20.5833070866142, 72.9575853018373), new System.Windows.Point(30.8749606299213, 87.4368503937008), true);
            myPathFigure.Segments.Add(mybezierSegment13);
            System.Windows.Media.PathSegment mybezierSegment14 = new System.Windows.Media.BezierSegment(new System.Windows.Point(20.5833070866142, 106.291233595801), new System.Windows.Point(10.2916535433071, 125.1456167979), new System.Windows.Point(0, 144), true);
            myPathFigure.Segments.Add(mybezierSegment14);
            myPathGeometry.Figures.Add(myPathFigure);
            return myPathGeometry;
        }

        /// <summary>
        /// Places p outer points on a circle of radius 50 centred at (50,50) and p inner points at
        /// radius 50 times factor, alternating, which gives 2p line segments. Example: p = 24,
        /// factor 0.75, i = 0 gives the outer point (100,50) at angle 0 and the inner point at
        /// angle pi/24 and radius 37.5.
        /// </summary>
        private static System.Windows.Media.Geometry GetStar(int p, double factor)
        {
            PathGeometry ret = new PathGeometry();
            List<PathSegment> segments = new List<PathSegment>();
            for (int i = 0; i < p; i++)
            {
                var a0 = ((double)i / (double)p) * Math.PI * 2.0;
                // Half of one outer step (2pi/p), so each inner point sits midway in angle between
                // two neighbouring outer points.
                var a1 = a0 + (1.0 / p)*Math.PI;
                PathSegment s = new LineSegment(new Point(50 + 50 * Math.Cos(a0), 50 + 50 * Math.Sin(a0)), true);
                segments.Add(s);
                s = new LineSegment(new Point(50 + 50 * factor * Math.Cos(a1), 50 + 50 * factor * Math.Sin(a1)), true);
                segments.Add(s);
            }
            // The start point (100,50) equals the first outer point, so the first segment has zero
            // length; closing the figure joins the last inner point back to the start.
            PathFigure pf = new PathFigure(new Point(100, 50), segments, true);
            ret.Figures.Add(pf);
            return ret;
        }
    }

    /// <summary>
    /// Holds a scheme name plus major and minor font collections, read and written as the
    /// fontScheme element.
    /// </summary>
    public class FontScheme : IOfficeXmlSerializable
    {
        private FontCollection majorFont;

        private FontCollection minorFont;

        private string name;

        public string Name {
            get { return this.name; }
            set { this.name = value; }
        }

        public FontCollection MajorFont {
            get { return this.majorFont; }
            set { this.majorFont = value; }
        }
        public FontCollection MinorFont
        {
            get { return this.minorFont; }
            set { this.minorFont = value; }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            // The name attribute comes first, then majorFont and minorFont as child elements in
            // that order, matching the order WriteXml emits.
            using (var c = context.Read("fontScheme")) {
                this.Name = c.GetOptionalString("name");
                this.MajorFont = c.ReadElementAs<FontCollection>("majorFont");
                this.MinorFont = c.ReadElementAs<FontCollection>("minorFont");
                c.WarnIf("ext");
            }
        }
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("fontScheme")) {
                c.SetOptionalString("name", this.Name);
                c.WriteElementAs(this.MajorFont, "majorFont");
                c.WriteElementAs(this.MinorFont, "minorFont");
                c.WarnIf("ext");
            }
        }

        /// <summary>
        /// Major is checked before Minor, so a family matching both returns Major, and a family
        /// matching neither returns None. Both collections are dereferenced, so MajorFont, and
        /// MinorFont when Major fails, must be set or a NullReferenceException follows.
        /// </summary>
        internal FontCollectionIndex GetIndex(System.Windows.Media.FontFamily f)
        {
            if (this.MajorFont.Latin == f)
                return FontCollectionIndex.Major;
            if (this.MinorFont.Latin == f) 
                return FontCollectionIndex.Minor;
            return FontCollectionIndex.None;
        }
    }

    /// <summary>
    /// Wraps one FillProperties value inside a fill element.
    /// </summary>
    public class FillEffect : Effect
    {
        private FillProperties properties;

        public FillProperties Properties {
            get { return this.properties; }
            set { this.properties = value; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var r = context.Read("fill")) {
                // The fill choice is read from inside the fill element through the inner context
                // r.
                this.Properties = FillProperties.ReadFillProperties(r);
            }
        }
        internal override void WriteXmlCore(WriteContext context)
        {
            using (var w = context.Write("fill")) {
                w.WriteElement(this.Properties);
            }
        }
    }

    /// <summary>
    /// Reads and writes an effectStyle element as effect properties, then scene3d, then sp3d, in
    /// the same order both ways.
    /// </summary>
    public class EffectStyleItem : IOfficeXmlSerializable
    {
        private EffectProperties effectProperties;

        private Scene3D scene3D;

        private Shape3D shape3D;

        public EffectProperties EffectProperties
        {
            get { return this.effectProperties; }
            set { this.effectProperties = value; }
        }
        public Scene3D Scene3D {
            get { return this.scene3D; }
            set { this.scene3D = value; }
        }
        public Shape3D Shape3D {
            get { return this.shape3D; }
            set { this.shape3D = value; }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var c = context.Read("effectStyle")) {
                this.EffectProperties = EffectProperties.ReadEffectProperties(c);
                this.Scene3D = c.ReadOptionalElement<Scene3D>("scene3d");
                this.Shape3D = c.ReadOptionalElement<Shape3D>("sp3d");
            }
        }
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("effectStyle")) {
                c.WriteOptionalElement(this.EffectProperties);
                c.WriteOptionalElement(this.Scene3D);
                c.WriteOptionalElement(this.Shape3D);
            }
        }

    }

    public class BuiltInThemes
    {
        /// <summary>
        /// Being thread-static, each thread sees its own null field and loads and parses the
        /// embedded package again on its first access.
        /// </summary>
        [System.ThreadStatic]
        static List<Theme> _instances;
        public static IEnumerable<Theme> Instances {
            get {
                if (_instances == null) {
                    _instances = new List<Theme>();
                    // The resource name must match the embedded resource exactly;
                    // GetManifestResourceStream returns null when no such resource exists.
                    using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Office.Drawing.All.thmx")) {
                        using (var p = System.IO.Packaging.Package.Open(stream)) {
                            var td = new ThemeDocument();
                            td.ReadPackage(p);
                            // Themes are kept in the order the package document lists them.
                            foreach (var theme in td.Themes)
                                _instances.Add(theme);
                        }
                    }
                }
                return _instances;
            }
        }

        /// <summary>
        /// Enumerated lazily, in theme order; each enumeration goes through Instances, so the first
        /// one on a thread triggers the package load.
        /// </summary>
        public static IEnumerable<ColorScheme> ColorSchemes {
            get {
                foreach (var theme in Instances)
                    yield return theme.ColorScheme;
            }
        }
        public static IEnumerable<FontScheme> FontSchemes {
            get {
                foreach (var theme in Instances)
                    yield return theme.FontScheme;
            }
        }

        private static Theme _defaultTheme;
        public static Theme DefaultTheme {
            get {
                // When no theme is named "Office", the field stays null and the lookup repeats on
                // every get.
                if (_defaultTheme == null) {
                    _defaultTheme = getTheme("Office");
                }
                return _defaultTheme;
            }
        }
        /// <summary>
        /// Returns the first theme whose name equals the argument using exact, case-sensitive
        /// string comparison, or null when none matches.
        /// </summary>
        static Theme getTheme(string name)
        {
            foreach (var t in Instances)
                if (t.Name == name)
                    return t;
            return null;
        }
    }

}
