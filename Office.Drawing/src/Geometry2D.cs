/*
 * Defines further DrawingML elements, each read and written as one XML element through ReadContext
 * and WriteContext: a cubic Bézier path step, line join kinds, group shape properties, bevels, an
 * alpha offset colour transform, text fonts and character bullets. Children are read in a fixed
 * order and written in the same order, so a read followed by a write keeps the sequence.
 * LineJoinProperties, like Geometry, picks a concrete subclass from the current element name and
 * returns null when it does not match, letting callers treat that child as optional. Optional
 * attributes pass the same default to both the read and the write call.
 */
namespace Office.Drawing
{
    using System.Windows;
    using System.Windows.Media;
    using Office.Core.Serialization;
    using DrawingAnimations = System.Windows.Media.Animation;

    /// <summary>
    /// Point1 and Point2 are the Bézier control points and Point3 the end point; the start is the
    /// end of whatever path element came before.
    /// </summary>
    internal class Path2DCubicBezierTo : PathElement
    {
        private AdjPoint2D point1;

        private AdjPoint2D point2;

        private AdjPoint2D point3;

        public AdjPoint2D Point1 {
            get { return this.point1; }
            set { this.point1 = value; }
        }
        public AdjPoint2D Point2 {
            get { return this.point2; }
            set { this.point2 = value; }
        }
        public AdjPoint2D Point3 {
            get { return this.point3; }
            set { this.point3 = value; }
        }

        public override PathSegment Segment {
            // Builds a new stroked BezierSegment from the three points on every get.
            get { return new BezierSegment(this.Point1.ToPoint(), this.Point2.ToPoint(), this.Point3.ToPoint(), true); }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var c = context.Read("cubicBezTo")) {
                // All three children share the name pt, so only their order decides which point
                // each becomes.
                this.Point1 = c.ReadElementAs<AdjPoint2D>("pt");
                this.Point2 = c.ReadElementAs<AdjPoint2D>("pt");
                this.Point3 = c.ReadElementAs<AdjPoint2D>("pt");
            }
        }
        internal override void WriteXmlCore(WriteContext context)
        {
            using (var c = context.Write("cubicBezTo")) {
                c.WriteElementAs(this.Point1, "pt");
                c.WriteElementAs(this.Point2, "pt");
                c.WriteElementAs(this.Point3, "pt");
            }
        }
    }

    public abstract class LineJoinProperties : IOfficeXmlSerializable
    {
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
        /// Uses the current element's local name to pick round, bevel or miter. context.ReadElement
        /// builds the subclass and reads it; any other name gives null.
        /// </summary>
        public static LineJoinProperties ReadJoin(ReadContext context)
        {
            switch (context.ReaderLocalName)
            {
                case "round":
                    return context.ReadElement<LineJoinRoundProperties>();
                case "bevel":
                    return context.ReadElement<LineJoinBevelProperties>();
                case "miter":
                    return context.ReadElement<LineJoinMiterProperties>();
                default:
                    return null;
            }
        }
    }
}

namespace Office.Drawing
{
    using Office.Core.Serialization;

    /// <summary>
    /// The bevel element has no attributes or children. Opening and disposing the context still
    /// moves the reader past it on read and emits an empty element on write.
    /// </summary>
    internal class LineJoinBevelProperties : LineJoinProperties
    {
        internal override void ReadXmlCore(ReadContext context)
        {
            using (var c = context.Read("bevel")) {
            }
        }
        internal override void WriteXmlCore(WriteContext context)
        {
            using (var c = context.Write("bevel")) {
            }
        }
    }
}

namespace Office.Drawing
{
    using System.IO.Packaging;
    using Office.Core.Serialization;
    using Office.Drawing.Serialization;

    /// <summary>
    /// Holds the group shape's visual settings, read from and written to grpSpPr in the drawing
    /// namespace.
    /// </summary>
    public class GroupShapeProperties : IOfficeXmlSerializable
    {
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            // Children are read in a fixed sequence: xfrm, geometry, fill, ln, effects, scene3d,
            // sp3d. Each one is optional and leaves the reader in place when absent.
            using (var c = context.ReadAndSwitch("grpSpPr", "http://schemas.openxmlformats.org/drawingml/2006/main", false)) {
                // A missing bwMode attribute gives Auto; the write side passes the same Auto
                // default.
                this.BlackWhiteMode = c.GetOptionalEnum<BlackWhiteMode>("bwMode", BlackWhiteMode.Auto);
                this.Transform = c.ReadOptionalElement<GroupTransform2D>("xfrm");
                // Yields null unless the current child is custGeom or prstGeom.
                this.Geometry = Geometry.ReadGeometry(c);
                this.FillProperties = FillProperties.ReadFillProperties(c);
                this.LineProperties = c.ReadOptionalElement<LineProperties>("ln");
                this.EffectProperties = EffectProperties.ReadEffectProperties(c);
                this.Scene3D = c.ReadOptionalElement<Scene3D>("scene3d");
                this.Shape3D = c.ReadOptionalElement<Shape3D>("sp3d");
                c.WarnIf("ext");
            }
        }
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            // Writes the children in the same order the read side expects them.
            using (var c = context.WriteAndSwitch("grpSpPr", DrawingConstants.DrawingNamespace)) {
                c.SetOptionalEnum<BlackWhiteMode>("bwMode", this.BlackWhiteMode, BlackWhiteMode.Auto);
                c.WriteOptionalElement(this.Transform);
                c.WriteOptionalElement(this.Geometry as IOfficeXmlSerializable);
                c.WriteOptionalElement(this.FillProperties);
                c.WriteOptionalElement(this.LineProperties);
                c.WriteOptionalElement(this.EffectProperties);
                c.WriteOptionalElement(this.Scene3D);
                c.WriteOptionalElement(this.Shape3D);
                c.WarnIf("ext");
            }
        }

        private BlackWhiteMode blackWhiteMode;

        private EffectProperties effectProperties;

        private FillProperties fillProperties;

        private Geometry geometry;

        private LineProperties ln;

        private Scene3D scene3D;

        private Shape3D shape3D;

        private GroupTransform2D transform2D;

        public Shape3D Shape3D {
            get { return this.shape3D; }
            set { this.shape3D = value; }
        }
        public Scene3D Scene3D
        {
            get { return this.scene3D; }
            set { this.scene3D = value; }
        }

        public EffectProperties EffectProperties {
            get { return this.effectProperties; }
            set { this.effectProperties = value; }
        }

        public LineProperties LineProperties {
            get { return this.ln; }
            set { this.ln = value; }
        }

        public FillProperties FillProperties {
            get { return this.fillProperties; }
            set { this.fillProperties = value; }
        }

        public Geometry Geometry {
            get { return this.geometry; }
            set { this.geometry = value; }
        }

        public GroupTransform2D Transform {
            get { return this.transform2D; }
            set { this.transform2D = value; }
        }

        public BlackWhiteMode BlackWhiteMode {
            get { return this.blackWhiteMode; }
            set { this.blackWhiteMode = value; }
        }
    }
}

namespace Office.Drawing
{
    using Office.Core.Serialization;

    /// <summary>
    /// The caller passes the element name, so one class serves differently named bevel elements.
    /// </summary>
    public class Bevel : IOfficeXmlSerializableAs
    {

        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            using (var c = context.Read(name)) {
                // W and H default to 76200 and Preset to Circle when absent; the write side uses
                // the same defaults.
                this.W = c.GetOptionalInteger("w", 76200);
                this.H = c.GetOptionalInteger("h", 76200);
                this.Preset = c.GetOptionalEnum<BevelPresetType>("prst", BevelPresetType.Circle);
            }
        }

        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (var c = context.Write(name)) {
                c.SetOptionalInteger("w", this.W, 76200);
                c.SetOptionalInteger("h", this.H, 76200);
                c.SetOptionalEnum<BevelPresetType>("prst", this.Preset, BevelPresetType.Circle);
            }
        }

        private int h;

        private BevelPresetType preset;

        private int w;

        public int W
        {
            get { return this.w; }
            set { this.w = value; }
        }
        public int H
        {
            get { return this.h; }
            set { this.h = value; }
        }
        public BevelPresetType Preset {
            get { return this.preset; }
            set { this.preset = value; }
        }
    }

}

namespace Office.Drawing
{
    using Office.Core.Serialization;
    using System.Windows.Markup;
    using System.Windows.Media;

    public class AlphaOffsetTransform : PercentTransform
    {
        protected override string XmlName {
            get { return "alphaOff"; }
        }

        /// <summary>
        /// Adds the ratio to alpha.
        /// </summary>
        public override Color Apply(Color c)
        {
            // Alpha is scaled to 0 to 1 before Ratio is added, and RGB stays unchanged. Example: A
            // = 51 gives 0.2, and with Ratio 0.3 the sum 0.5 goes to HslColor.ToByte for the new
            // alpha byte.
            return Color.FromArgb(HslColor.ToByte(c.A / 255.0 + Ratio), c.R, c.G, c.B);
        }
    }
}

namespace Office.Drawing
{
    using System.Windows.Media;
    using Office.Core.Serialization;

    /// <summary>
    /// Stores a typeface string and converts between the named XML element and WPF FontFamily.
    /// </summary>
    public class TextFont : IOfficeXmlSerializableAs
    {
        private string typeface;

        public string Typeface {
            get { return this.typeface; }
            set { this.typeface = value; }
        }

        #region IOfficeXmlSerializableAs Members

        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            using(var c=context.Read(name)){
                this.Typeface = c.GetOptionalString("typeface");
            }
        }
        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (var c = context.Write(name)) {
                c.SetOptionalString("typeface", this.Typeface);
            }
        }

        /// <summary>
        /// Reads the element as a TextFont and builds a FontFamily from its Typeface string.
        /// </summary>
        public static System.Windows.Media.FontFamily ReadFontfamily(string name, ReadContext context)
        {
            var tf = context.ReadElementAs<TextFont>(name);
            return new FontFamily(tf.Typeface);
        }
        public static System.Windows.Media.FontFamily ReadOptionalFontFamily(string name, ReadContext context) {
            // Compares the current element name first and returns null without reading when it
            // differs.
            if (context.ReaderLocalName != name)
                return null;
            else
                return ReadFontfamily(name, context);
        }
        public static void WriteFontFamily(System.Windows.Media.FontFamily ff, string name, WriteContext context)
        {
            var tf = new TextFont();
            // The family's Source string becomes the typeface attribute.
            tf.Typeface = ff.Source;
            context.WriteElementAs(tf, name);
        }

        internal static void WriteOptionalFontFamily(System.Windows.Media.FontFamily font, string p, WriteContext c) {
            // A null font writes nothing, which matches ReadOptionalFontFamily returning null for
            // a missing element.
            if (font == null)
                return;
            WriteFontFamily(font, p, c);
        }

        #endregion
    }
}

namespace Office.Drawing
{
    using Office.Core.Serialization;

    /// <summary>
    /// A bullet given by a character, held in the optional char attribute of buChar.
    /// </summary>
    internal class TextCharBullet : TextBullet
    {
        private string _char;

        public string Character
        {
            get { return this._char; }
            set { this._char = value; }
        }


        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read("buChar")) {
                this.Character = c.GetOptionalString("char");
            }
        }
        internal override void WriteXmlCore(WriteContext context)
        {
            using (var c = context.Write("buChar")) {
                c.SetOptionalString("char", this.Character);
            }
        }
    }
}
