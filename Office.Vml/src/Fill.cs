/*
 * Holds the attributes of a VML fill element as properties and moves them between XML and the
 * object model, together with an optional image and an optional nested fill child. ReadXmlCore
 * sets every property from its attribute, leaving null where an attribute is absent, then loads
 * the image from whichever relationship id is present, then reads the nested child. WriteXmlCore
 * writes the same attributes in the same order, then the image through the VmlImage it holds, then
 * the nested child. The Image property is the only public way in or out for the image and wraps
 * the bitmap in a VmlImage.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;
using Office.Vml.Drawing;
using System.Windows.Media.Imaging;

namespace Office.Vml 
{
	public class Fill : ShapeElement
	{
        private const string ImageRelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
        internal const string xmlName = "fill";
        /// <summary>
        /// Backing fields for the properties below; the string fields carry the attribute text
        /// unparsed, so values such as focus or opacity keep their written form on a round trip.
        /// </summary>
        string _alignshape;
        string _althref;
        double? _angle;
        ImageAspect? _aspect;
        string _color;
        string _color2;
        string _colors;
        string _detectmouseclick;
        string _ext;
        string _focus;
        string _focusposition;
        string _focussize;
        string _href;
        /// <summary>
        /// Holds the image loaded from a relationship on read or set through Image; null means the
        /// fill has no image and none is written.
        /// </summary>
        VmlImage _img;
        FillMethod? _method;
        string _on;
        string _opacity;
        string _opacity2;
        string _origin;
        string _position;
        string _recolor;
        string _rotate;
        string _size;
        string _src;
        string _title;
        FillType? _type;
        /// <summary>
        /// The nested child element with the same local name, a separate type from this class, read
        /// and written as a whole.
        /// </summary>
        Office.Vml.Drawing.Fill _fill;

        /// <summary>
        /// Exposes only the bitmap: setting null drops the image, and setting a bitmap wraps it in
        /// a new VmlImage, replacing any image loaded from the document.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource Image
        {
            get
            {
                if (_img != null)
                {
                    return _img.Source;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    _img = null;
                }
                else
                {
                    _img = new VmlImage(value);
                }
            }
        }

        public string Ext
        {
            get { return _ext; }
            set { _ext = value; }
        }

        public FillType? Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string On
        {
            get { return _on; }
            set { _on = value; }
        }

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public string Opacity
        {
            get { return _opacity; }
            set { _opacity = value; }
        }

        public string Color2
        {
            get { return _color2; }
            set { _color2 = value; }
        }

        public string Source
        {
            get { return _src; }
            set { _src = value; }
        }

        public string HRef
        {
            get { return _href; }
            set { _href = value; }
        }

        public string AltHRef
        {
            get { return _althref; }
            set { _althref = value; }
        }

        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public string Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public ImageAspect? Aspect
        {
            get { return _aspect; }
            set { _aspect = value; }
        }

        public string Colors
        {
            get { return _colors; }
            set { _colors = value; }
        }

        /// <summary>
        /// Angle is the one attribute parsed as a number; it is null when absent.
        /// </summary>
        public double? Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        public string AlignShape
        {
            get { return _alignshape; }
            set { _alignshape = value; }
        }

        public string Focus
        {
            get { return _focus; }
            set { _focus = value; }
        }

        public string FocusSize
        {
            get { return _focussize; }
            set { _focussize = value; }
        }

        public string FocusPosition
        {
            get { return _focusposition; }
            set { _focusposition = value; }
        }

        public FillMethod? Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public string DetectMouseClick
        {
            get { return _detectmouseclick; }
            set { _detectmouseclick = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Opacity2
        {
            get { return _opacity2; }
            set { _opacity2 = value; }
        }

        public string ReColor
        {
            get { return _recolor; }
            set { _recolor = value; }
        }

        public string Rotate
        {
            get { return _rotate; }
            set { _rotate = value; }
        }

		internal override void ReadXmlCore(ReadContext context)
		{
            // The element name is qualified with the VML namespace, while most attributes are read
            // unqualified and the rest with the Office namespace prefix.
            using (ReadContext element = context.Read(VmlConstants.VmlNamespace + xmlName)) 
            {
                // Each read assigns every property, so an attribute absent from this element
                // resets a value held from earlier to null.
                Type = element.GetOptionalEnum<FillType>("type");
                On = element.GetOptionalString("on");
                Color = element.GetOptionalString("color");
                Opacity = element.GetOptionalString("opacity");
                Color2 = element.GetOptionalString("color2");
                Source = element.GetOptionalString("src");
                HRef = element.GetOptionalString(VmlConstants.OfficeNamespace + "href");
                AltHRef = element.GetOptionalString(VmlConstants.OfficeNamespace + "althref");
                Size = element.GetOptionalString("size");
                Origin = element.GetOptionalString("origin");
                Position = element.GetOptionalString("position");
                Aspect = element.GetOptionalEnum<ImageAspect>("aspect");
                Colors = element.GetOptionalString("colors");
                Angle = element.GetOptionalDouble("angle");
                AlignShape = element.GetOptionalString("alignshape");
                Focus = element.GetOptionalString("focus");
                FocusSize = element.GetOptionalString("focussize");
                FocusPosition = element.GetOptionalString("focusposition");
                Method = element.GetOptionalEnum<FillMethod>("method");
                DetectMouseClick = element.GetOptionalString(VmlConstants.OfficeNamespace + "detectmouseclick");
                Title = element.GetOptionalString(VmlConstants.OfficeNamespace + "title");
                Opacity2 = element.GetOptionalString(VmlConstants.OfficeNamespace + "opacity2");
                ReColor = element.GetOptionalString("recolor");
                Rotate = element.GetOptionalString("rotate");
                
                // The image can be referenced by the relationship-namespace id or by the Office
                // relid; both are checked, and if both are present the relid image is loaded
                // second and replaces the first.
                string fillId = element.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
                if (fillId != null)
                {
                   loadImage(element, fillId);
                }
                string fallback = element.GetOptionalString(VmlConstants.OfficeNamespace + "relid");
                if (fallback != null)
                {
                    loadImage(element, fallback);
                }
                // Read after the attributes and image, as a child named fill without the VML
                // namespace qualifier used for the outer element.
                _fill = element.ReadOptionalElement<Office.Vml.Drawing.Fill>(xmlName);
            }
		}

       
        /// <summary>
        /// Replaces _img outright; the relationship id itself is not stored, so on write the image
        /// comes from the loaded VmlImage rather than from the id that was read.
        /// </summary>
        void loadImage(ReadContext c, string Rid)
        {
            _img = VmlImage.Load(c, Rid);
        }

		

		internal override void WriteXmlCore(WriteContext context)
		{
            using (WriteContext element = context.Write(VmlConstants.VmlNamespace + xmlName)) 
            {
                // Null properties go straight to the optional setters, in the order ReadXmlCore
                // read them.
                element.SetOptionalEnum<FillType>("type", Type);
                element.SetOptionalString("on", On);
                element.SetOptionalString("color", Color);
                element.SetOptionalString("opacity", Opacity);
                element.SetOptionalString("color2", Color2);
                element.SetOptionalString("src", Source);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "href", HRef);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "althref", AltHRef);
                element.SetOptionalString("size", Size);
                element.SetOptionalString("origin", Origin);
                element.SetOptionalString("position", Position);
                element.SetOptionalEnum<ImageAspect>("aspect", Aspect);
                element.SetOptionalString("colors", Colors);
                element.SetOptionalDouble("angle", Angle);
                element.SetOptionalString("alignshape", AlignShape);
                element.SetOptionalString("focus", Focus);
                element.SetOptionalString("focussize", FocusSize);
                element.SetOptionalString("focusposition", FocusPosition);
                element.SetOptionalEnum<FillMethod>("method", Method);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "detectmouseclick", DetectMouseClick);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "title", Title);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "opacity2", Opacity2);
                element.SetOptionalString("recolor", ReColor);
                element.SetOptionalString("rotate", Rotate);
                // Only an image that was loaded or set is written; the name passed to
                // VmlImage.Write is background.
                if (_img != null)
                {
                    _img.Write(element, "background");
                }
                // The nested child comes last, matching the read order.
                element.WriteOptionalElement(_fill);
            }
            
                
        }

		
	}
}
