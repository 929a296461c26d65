/*
 * Models the Office-namespace extrusion element as a flat set of properties, one per attribute,
 * and maps them to and from XML in ReadXmlCore and WriteXmlCore. Each property is a plain wrapper
 * over its backing field with no checks. Most values are nullable or kept as raw strings, so an
 * attribute that was never read or set can be told apart from one that was; Type, Render and Plane
 * instead hold concrete enum values with fixed defaults. Reading and writing visit the attributes
 * in the same order, so the two lists are easiest to change together.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    internal class Extrusion : ShapeElement
    {
        /// <summary>
        /// The ext attribute lives in the VML namespace, not the element's own Office namespace,
        /// and is read and written under that qualified name.
        /// </summary>
        private Ext? _ext = null;

        public Ext? Ext
        {
            get { return _ext; }
            set { _ext = value; }
        }

        /// <summary>
        /// Null means on was never read or set, which is distinct from an explicit false.
        /// </summary>
        private bool? _on = null;

        public bool? On
        {
            get { return _on; }
            set { _on = value; }
        }

        /// <summary>
        /// Viewpoint values are kept as text; nothing here parses or validates them.
        /// </summary>
        private string _viewpointorigin = null;

        public string ViewpointOrigin
        {
            get { return _viewpointorigin; }
            set { _viewpointorigin = value; }
        }

        private string _viewpoint = null;

        public string Viewpoint
        {
            get { return _viewpoint; }
            set { _viewpoint = value; }
        }

        /// <summary>
        /// Starts at Solid, the same value ReadXmlCore falls back to and WriteXmlCore passes as its
        /// default, so the three must change together.
        /// </summary>
        private ExtrusionRender _render = ExtrusionRender.Solid;

        public ExtrusionRender Render
        {
            get { return _render; }
            set { _render = value; }
        }

        /// <summary>
        /// The skew angle is parsed as a double, while the skew amount below stays a string.
        /// </summary>
        private double? _skewangle = null;

        public double? SkewAngle
        {
            get { return _skewangle; }
            set { _skewangle = value; }
        }

        private string _skewamt = null;

        public string SkewAmount
        {
            get { return _skewamt; }
            set { _skewamt = value; }
        }

        /// <summary>
        /// Both depths keep their attribute text unparsed.
        /// </summary>
        private string _foredepth = null;

        public string ForegroundDepth
        {
            get { return _foredepth; }
            set { _foredepth = value; }
        }

        private string _backdepth = null;

        public string BackDepth
        {
            get { return _backdepth; }
            set { _backdepth = value; }
        }

        /// <summary>
        /// The orientation is text, while its angle is parsed as a double.
        /// </summary>
        private double? _orientationangle = null;

        public double? OrientationAngle
        {
            get { return _orientationangle; }
            set { _orientationangle = value; }
        }

        /// <summary>
        /// This and AutoRotationCenter are independent nullable flags; nothing here stops both from
        /// being true.
        /// </summary>
        private bool? _lockrotationcenter = null;

        public bool? LockRotationCenter
        {
            get { return _lockrotationcenter; }
            set { _lockrotationcenter = value; }
        }

        private string _orientation = null;

        public string Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        private bool? _autorotationcenter = null;

        public bool? AutoRotationCenter
        {
            get { return _autorotationcenter; }
            set { _autorotationcenter = value; }
        }

        private string _rotationcenter = null;

        public string RotationCenter
        {
            get { return _rotationcenter; }
            set { _rotationcenter = value; }
        }

        /// <summary>
        /// Unlike OrientationAngle and SkewAngle, the rotation angle is kept as a string rather
        /// than a double.
        /// </summary>
        private string _rotationangle = null;

        public string RotationAngle
        {
            get { return _rotationangle; }
            set { _rotationangle = value; }
        }

        /// <summary>
        /// Unlike Type, Render and Plane, ColorMode is nullable and is read with no fallback, so it
        /// stays null when GetOptionalEnum yields no value.
        /// </summary>
        private ColorMode? _colormode = null;

        public ColorMode? ColorMode
        {
            get { return _colormode; }
            set { _colormode = value; }
        }

        private string _color = null;

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Among the surface attributes, only shininess is parsed as a double; specularity and
        /// diffusity remain strings.
        /// </summary>
        private double? _shininess = null;

        public double? Shininess
        {
            get { return _shininess; }
            set { _shininess = value; }
        }

        private string _specularity = null;

        public string Specularity
        {
            get { return _specularity; }
            set { _specularity = value; }
        }

        private string _diffusity = null;

        public string Diffusity
        {
            get { return _diffusity; }
            set { _diffusity = value; }
        }

        private bool? _metal = null;

        public bool? Metal
        {
            get { return _metal; }
            set { _metal = value; }
        }


        /// <summary>
        /// Edge and facet keep their attribute text unparsed.
        /// </summary>
        private string _edge = null;

        public string Edge
        {
            get { return _edge; }
            set { _edge = value; }
        }

        private string _facet = null;

        public string Facet
        {
            get { return _facet; }
            set { _facet = value; }
        }

        /// <summary>
        /// Defaults to Parallel, matching the fallback in ReadXmlCore and the default passed in
        /// WriteXmlCore.
        /// </summary>
        private ExtrusionType _type = ExtrusionType.Parallel;

        public ExtrusionType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Defaults to XY, matching the fallback in ReadXmlCore and the default passed in
        /// WriteXmlCore.
        /// </summary>
        private ExtrusionPlane _plane = ExtrusionPlane.XY;

        public ExtrusionPlane Plane
        {
            get { return _plane; }
            set { _plane = value; }
        }

        private string _brightness = null;

        public string Brightness
        {
            get { return _brightness; }
            set { _brightness = value; }
        }

        /// <summary>
        /// The first light has its position and level as text and its harshness as a nullable flag;
        /// the properties ending in 2 hold the same three values for the attributes suffixed with
        /// 2.
        /// </summary>
        private string _lightposition = null;

        public string LightPosition
        {
            get { return _lightposition; }
            set { _lightposition = value; }
        }

        private string _lightlevel = null;

        public string LightLevel
        {
            get { return _lightlevel; }
            set { _lightlevel = value; }
        }

        private bool? _lightharsh = null;

        public bool? LightHarsh
        {
            get { return _lightharsh; }
            set { _lightharsh = value; }
        }

        private string _lightposition2 = null;

        public string LightPosition2
        {
            get { return _lightposition2; }
            set { _lightposition2 = value; }
        }

        private string _lightlevel2 = null;

        public string LightLevel2
        {
            get { return _lightlevel2; }
            set { _lightlevel2 = value; }
        }

        private bool? _lightharsh2 = null;

        public bool? LightHarsh2
        {
            get { return _lightharsh2; }
            set { _lightharsh2 = value; }
        }

        /// <summary>
        /// Read and written between facet and brightness, after the surface attributes and before
        /// the light attributes.
        /// </summary>
        private bool? _lightface = null;

        public bool? LightFace
        {
            get { return _lightface; }
            set { _lightface = value; }
        }

        /// <summary>
        /// Fills every property from the attributes of the extrusion element. Each line assigns a
        /// new value, so reading into a used instance replaces all fields, and Type, Render and
        /// Plane fall back to their defaults when their attributes are absent.
        /// </summary>
        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext extrusion = context.Read(VmlConstants.OfficeNamespace + "extrusion"))
            {
                // this.Ext names the property, whose name is the same as its enum type Ext.
                this.Ext = extrusion.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");

                On = extrusion.GetOptionalBoolean("on");
                // The second argument is the value used when the attribute is absent, which keeps
                // the non-nullable properties defined.
                Type = extrusion.GetOptionalEnum<ExtrusionType>("type", ExtrusionType.Parallel);
                Render = extrusion.GetOptionalEnum<ExtrusionRender>("render", ExtrusionRender.Solid);
                ViewpointOrigin = extrusion.GetOptionalString("viewpointorigin");
                Viewpoint = extrusion.GetOptionalString("viewpoint");
                Plane = extrusion.GetOptionalEnum<ExtrusionPlane>("plane", ExtrusionPlane.XY);
                SkewAngle = extrusion.GetOptionalDouble("skewangle");
                SkewAmount = extrusion.GetOptionalString("skewamt");
                ForegroundDepth = extrusion.GetOptionalString("foredepth");
                BackDepth = extrusion.GetOptionalString("backdepth");
                Orientation = extrusion.GetOptionalString("orientation");
                OrientationAngle = extrusion.GetOptionalDouble("orientationangle");
                LockRotationCenter = extrusion.GetOptionalBoolean("lockrotationcenter");
                AutoRotationCenter = extrusion.GetOptionalBoolean("autorotationcenter");
                RotationCenter = extrusion.GetOptionalString("rotationcenter");
                RotationAngle = extrusion.GetOptionalString("rotationangle");
                this.ColorMode = extrusion.GetOptionalEnum<ColorMode>("colormode");
                // The color is stored as given, with no conversion to a color type.
                Color = extrusion.GetOptionalString("color");
                Shininess = extrusion.GetOptionalDouble("shininess");
                Specularity = extrusion.GetOptionalString("specularity");
                Diffusity = extrusion.GetOptionalString("diffusity");
                Metal = extrusion.GetOptionalBoolean("metal");
                Edge = extrusion.GetOptionalString("edge");
                Facet = extrusion.GetOptionalString("facet");
                LightFace = extrusion.GetOptionalBoolean("lightface");
                Brightness = extrusion.GetOptionalString("brightness");
                LightPosition = extrusion.GetOptionalString("lightposition");
                LightLevel = extrusion.GetOptionalString("lightlevel");
                LightHarsh = extrusion.GetOptionalBoolean("lightharsh");
                LightPosition2 = extrusion.GetOptionalString("lightposition2");
                LightLevel2 = extrusion.GetOptionalString("lightlevel2");
                LightHarsh2 = extrusion.GetOptionalBoolean("lightharsh2");
            }
        }

        /// <summary>
        /// Writes each property back under the same attribute name it was read from and in the same
        /// order, so a read followed by a write maps every attribute back to its source name.
        /// </summary>
        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext extrusion = context.Write(VmlConstants.OfficeNamespace + "extrusion"))
            {
                extrusion.SetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext", this.Ext);

                extrusion.SetOptionalBoolean("on", On);
                extrusion.SetOptionalEnum<ExtrusionType>("type", Type, ExtrusionType.Parallel);
                extrusion.SetOptionalEnum<ExtrusionRender>("render", Render, ExtrusionRender.Solid);
                extrusion.SetOptionalString("viewpointorigin", ViewpointOrigin);
                extrusion.SetOptionalString("viewpoint", Viewpoint);
                extrusion.SetOptionalEnum<ExtrusionPlane>("plane", Plane, ExtrusionPlane.XY);
                extrusion.SetOptionalDouble("skewangle", SkewAngle);
                extrusion.SetOptionalString("skewamt", SkewAmount);
                extrusion.SetOptionalString("foredepth", ForegroundDepth);
                extrusion.SetOptionalString("backdepth", BackDepth);
                extrusion.SetOptionalString("orientation", Orientation);
                extrusion.SetOptionalDouble("orientationangle", OrientationAngle);
                extrusion.SetOptionalBoolean("lockrotationcenter", LockRotationCenter);
                extrusion.SetOptionalBoolean("autorotationcenter", AutoRotationCenter);
                extrusion.SetOptionalString("rotationcenter", RotationCenter);
                extrusion.SetOptionalString("rotationangle", RotationAngle);
                // ColorMode has no default argument, so only its nullable value decides what is
                // written.
                extrusion.SetOptionalEnum<ColorMode>("colormode", this.ColorMode);
                extrusion.SetOptionalString("color", Color);
                extrusion.SetOptionalDouble("shininess", Shininess);
                extrusion.SetOptionalString("specularity", Specularity);
                extrusion.SetOptionalString("diffusity", Diffusity);
                extrusion.SetOptionalBoolean("metal", Metal);
                extrusion.SetOptionalString("edge", Edge);
                extrusion.SetOptionalString("facet", Facet);
                extrusion.SetOptionalBoolean("lightface", LightFace);
                extrusion.SetOptionalString("brightness", Brightness);
                extrusion.SetOptionalString("lightposition", LightPosition);
                extrusion.SetOptionalString("lightlevel", LightLevel);
                extrusion.SetOptionalBoolean("lightharsh", LightHarsh);
                extrusion.SetOptionalString("lightposition2", LightPosition2);
                extrusion.SetOptionalString("lightlevel2", LightLevel2);
                extrusion.SetOptionalBoolean("lightharsh2", LightHarsh2);
            }
        }
    }
}
