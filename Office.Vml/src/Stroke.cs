/*
 * Holds the settings of a VML stroke element and moves them between XML and public properties.
 * ReadXmlCore reads every attribute through the property setters, then reads the optional left,
 * top, right, bottom and column children as StrokeChild objects. WriteXmlCore writes the same
 * attributes and children from the property getters, in the same order. Most attributes use
 * unqualified names, while href, althref, title and forcedash use the Office namespace. The
 * properties are plain accessors over the fields with no checks, so values set in code are written
 * exactly as given.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    public class Stroke : ShapeElement
    {
        /// <summary>
        /// Both overrides look the element up in the VML namespace under this name.
        /// </summary>
        internal const string xmlName = "stroke";

        private string _id;
        private StrokeChild _left;
        private StrokeChild _top;
        private StrokeChild _right;
        private StrokeChild _bottom;
        private StrokeChild _column;
        /// <summary>
        /// Text attributes such as on, weight, color and opacity are kept as the raw strings read
        /// and never parsed, so a weight such as 2pt is written back unchanged.
        /// </summary>
        private string _on;
        private string _weight;
        private string _color;
        private string _opacity;
        /// <summary>
        /// Nullable enum and double fields keep a missing attribute distinct from any real value,
        /// so a stroke with no linestyle is not confused with one set to the enum's default.
        /// </summary>
        private StrokeLineStyle? _linestyle;
        private double? _miterlimit;
        private StrokeJoinStyle? _joinstyle;
        private StrokeEndCap? _endcap;
        private string _dashstyle;
        private FillType? _filltype;
        private string _src;
        private ImageAspect? _imageaspect;
        private string _imagesize;
        private string _imagealignshape;
        private string _color2;
        private StrokeArrowType? _startarrow;
        private StrokeArrowWidth? _startarrowwidth;
        private StrokeArrowLength? _startarrowlength;
        private StrokeArrowType? _endarrow;
        private StrokeArrowWidth? _endarrowwidth;
        private StrokeArrowLength? _endarrowlength;
        private string _href;
        private string _althref;
        private string _title;
        private string _forcedash;
        private string _rid;
        private string _insetpen;

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext s = context.Read(VmlConstants.VmlNamespace + xmlName))
            {
                // Reading assigns through the public setters, one per attribute, so each call
                // replaces values left by earlier reads or by callers.
                Id = s.GetOptionalString("id");
                On = s.GetOptionalString("on");
                Weight = s.GetOptionalString("weight");
                Color = s.GetOptionalString("color");
                Opacity = s.GetOptionalString("opacity");
                LineStyle = s.GetOptionalEnum<StrokeLineStyle>("linestyle");
                // miterlimit is the only attribute read as a number rather than as text or an
                // enum.
                MiterLimit = s.GetOptionalDouble("miterlimit");
                JoinStyle = s.GetOptionalEnum<StrokeJoinStyle>("joinstyle");
                EndCap = s.GetOptionalEnum<StrokeEndCap>("endcap");
                DashStyle = s.GetOptionalString("dashstyle");
                FillType = s.GetOptionalEnum<FillType>("filltype");
                Source = s.GetOptionalString("src");
                ImageAspect = s.GetOptionalEnum<ImageAspect>("imageaspect");
                ImageSize = s.GetOptionalString("imagesize");
                ImageAlignShape = s.GetOptionalString("imagealignshape");
                Color2 = s.GetOptionalString("color2");
                StartArrow = s.GetOptionalEnum<StrokeArrowType>("startarrow");
                StartArrowWidth = s.GetOptionalEnum<StrokeArrowWidth>("startarrowwidth");
                StartArrowLength = s.GetOptionalEnum<StrokeArrowLength>("startarrowlength");
                EndArrow = s.GetOptionalEnum<StrokeArrowType>("endarrow");
                EndArrowWidth = s.GetOptionalEnum<StrokeArrowWidth>("endarrowwidth");
                EndArrowLength = s.GetOptionalEnum<StrokeArrowLength>("endarrowlength");
                // These four are looked up in the Office namespace, not as unqualified names on
                // the element.
                HRef = s.GetOptionalString(VmlConstants.OfficeNamespace + "href");
                AltHRef = s.GetOptionalString(VmlConstants.OfficeNamespace + "althref");
                Title = s.GetOptionalString(VmlConstants.OfficeNamespace + "title");
                ForceDash = s.GetOptionalString(VmlConstants.OfficeNamespace + "forcedash");

                string rel = s.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
                if (rel != null) throw new NotImplementedException();

                // insetpen is read between the two namespaced id lookups but written after
                // forcedash; XML attribute order carries no meaning, so the difference does not
                // change the output.
                InsetPen = s.GetOptionalString("insetpen");
               
                string relid = s.GetOptionalString(VmlConstants.OfficeNamespace + "relid");
                if (relid != null) throw new NotImplementedException();

                
                // Children are read after all attributes and in this fixed order. Each is named
                // explicitly because the same StrokeChild type serves all five sides.
                Left = s.ReadOptionalElementAs<StrokeChild>("left");
                Top = s.ReadOptionalElementAs<StrokeChild>("top");
                Right = s.ReadOptionalElementAs<StrokeChild>("right");
                Bottom = s.ReadOptionalElementAs<StrokeChild>("bottom");
                Column = s.ReadOptionalElementAs<StrokeChild>("column");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext s = context.Write(VmlConstants.VmlNamespace + xmlName))
            {
                // Attributes are written from the properties, so any value a caller changed after
                // reading is what appears in the output.
                s.SetOptionalString("id", Id);
                s.SetOptionalString("on", On);
                s.SetOptionalString("weight", Weight);
                s.SetOptionalString("color", Color);
                s.SetOptionalString("opacity", Opacity);
                s.SetOptionalEnum("linestyle", LineStyle);
                s.SetOptionalDouble("miterlimit", MiterLimit);
                s.SetOptionalEnum("joinstyle", JoinStyle);
                s.SetOptionalEnum("endcap", EndCap);
                s.SetOptionalString("dashstyle", DashStyle);
                s.SetOptionalEnum("filltype", FillType);
                s.SetOptionalString("src", Source);
                s.SetOptionalEnum("imageaspect", ImageAspect);
                s.SetOptionalString("imagesize", ImageSize);
                s.SetOptionalString("imagealignshape", ImageAlignShape);
                s.SetOptionalString("color2", Color2);
                s.SetOptionalEnum("startarrow", StartArrow);
                s.SetOptionalEnum("startarrowwidth", StartArrowWidth);
                s.SetOptionalEnum("startarrowlength", StartArrowLength);
                s.SetOptionalEnum("endarrow", EndArrow);
                s.SetOptionalEnum("endarrowwidth", EndArrowWidth);
                s.SetOptionalEnum("endarrowlength", EndArrowLength);
                // The namespace on these four must match ReadXmlCore, or a round trip would move
                // them to unqualified names that the reader does not look for.
                s.SetOptionalString(VmlConstants.OfficeNamespace + "href", HRef);
                s.SetOptionalString(VmlConstants.OfficeNamespace + "althref", AltHRef);
                s.SetOptionalString(VmlConstants.OfficeNamespace + "title", Title);
                s.SetOptionalString(VmlConstants.OfficeNamespace + "forcedash", ForceDash);
                s.SetOptionalString("insetpen", InsetPen);

                // Each child needs its element name here because all five share the StrokeChild
                // type; the order matches the read order.
                s.WriteOptionalElementAs(Left, "left");
                s.WriteOptionalElementAs(Top, "top");
                s.WriteOptionalElementAs(Right, "right");
                s.WriteOptionalElementAs(Bottom, "bottom");
                s.WriteOptionalElementAs(Column, "column");
            }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Left, Top, Right, Bottom and Column are each filled from the child element with the same
        /// lower-case name and written back under that name.
        /// </summary>
        public StrokeChild Left
        {
            get { return _left; }
            set { _left = value; }
        }
        public StrokeChild Top
        {
            get { return _top; }
            set { _top = value; }
        }
        public StrokeChild Right
        {
            get { return _right; }
            set { _right = value; }
        }
        public StrokeChild Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }
        public StrokeChild Column
        {
            get { return _column; }
            set { _column = value; }
        }
        public string On
        {
            get { return _on; }
            set { _on = value; }
        }
        public string Weight
        {
            get { return _weight; }
            set { _weight = value; }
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
        public StrokeLineStyle? LineStyle
        {
            get { return _linestyle; }
            set { _linestyle = value; }
        }
        /// <summary>
        /// The only numeric property. It is written with SetOptionalDouble, so its text in the
        /// output comes from that method and not from the original attribute text.
        /// </summary>
        public double? MiterLimit
        {
            get { return _miterlimit; }
            set { _miterlimit = value; }
        }
        public StrokeJoinStyle? JoinStyle
        {
            get { return _joinstyle; }
            set { _joinstyle = value; }
        }
        public StrokeEndCap? EndCap
        {
            get { return _endcap; }
            set { _endcap = value; }
        }
        public string DashStyle
        {
            get { return _dashstyle; }
            set { _dashstyle = value; }
        }
        /// <summary>
        /// Because the property has the same name as its enum type, the read call names the enum
        /// through the generic type argument.
        /// </summary>
        public FillType? FillType
        {
            get { return _filltype; }
            set { _filltype = value; }
        }
        /// <summary>
        /// Text of the src attribute, stored and written as given; the image it names is never
        /// loaded.
        /// </summary>
        public string Source
        {
            get { return _src; }
            set { _src = value; }
        }
        public ImageAspect? ImageAspect
        {
            get { return _imageaspect; }
            set { _imageaspect = value; }
        }
        public string ImageSize
        {
            get { return _imagesize; }
            set { _imagesize = value; }
        }
        public string ImageAlignShape
        {
            get { return _imagealignshape; }
            set { _imagealignshape = value; }
        }
        public string Color2
        {
            get { return _color2; }
            set { _color2 = value; }
        }
        public StrokeArrowType? StartArrow
        {
            get { return _startarrow; }
            set { _startarrow = value; }
        }
        public StrokeArrowWidth? StartArrowWidth
        {
            get { return _startarrowwidth; }
            set { _startarrowwidth = value; }
        }
        public StrokeArrowLength? StartArrowLength
        {
            get { return _startarrowlength; }
            set { _startarrowlength = value; }
        }
        public StrokeArrowType? EndArrow
        {
            get { return _endarrow; }
            set { _endarrow = value; }
        }
        public StrokeArrowWidth? EndArrowWidth
        {
            get { return _endarrowwidth; }
            set { _endarrowwidth = value; }
        }
        public StrokeArrowLength? EndArrowLength
        {
            get { return _endarrowlength; }
            set { _endarrowlength = value; }
        }
        /// <summary>
        /// HRef, AltHRef, Title and ForceDash map to Office-namespace attributes, unlike the
        /// properties around them.
        /// </summary>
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
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string ForceDash
        {
            get { return _forcedash; }
            set { _forcedash = value; }
        }
        public string Rid
        {
            get { return _rid; }
            set { _rid = value; }
        }
        /// <summary>
        /// Read and written as an unqualified insetpen attribute and kept as raw text.
        /// </summary>
        public string InsetPen
        {
            get { return _insetpen; }
            set { _insetpen = value; }
        }
    }
}
