using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The stroke of one side or of the columns of a shape (o:left, o:top, o:right, o:bottom,
    /// o:column); the same settings as the stroke itself, under the name the caller gives.
    /// </summary>
    public class StrokeChild : IOfficeXmlSerializableAs
    {
        public Ext? Ext { get; set; }
        public string On { get; set; }
        public string Weight { get; set; }
        public string Color { get; set; }
        public string Color2 { get; set; }
        public string Opacity { get; set; }
        public StrokeLineStyle? LineStyle { get; set; }
        public double? MiterLimit { get; set; }
        public StrokeJoinStyle? JoinStyle { get; set; }
        public StrokeEndCap? EndCap { get; set; }
        public string DashStyle { get; set; }
        public string InsetPen { get; set; }
        public FillType? FillType { get; set; }
        public string Source { get; set; }
        public ImageAspect? ImageAspect { get; set; }
        public string ImageSize { get; set; }
        public string ImageAlignShape { get; set; }
        public StrokeArrowType? StartArrow { get; set; }
        public StrokeArrowWidth? StartArrowWidth { get; set; }
        public StrokeArrowLength? StartArrowLength { get; set; }
        public StrokeArrowType? EndArrow { get; set; }
        public StrokeArrowWidth? EndArrowWidth { get; set; }
        public StrokeArrowLength? EndArrowLength { get; set; }
        public string HRef { get; set; }
        public string AltHRef { get; set; }
        public string Title { get; set; }
        public string ForceDash { get; set; }

        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext s = context.Read(name))
            {
                Ext = s.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                On = s.GetOptionalString("on");
                Weight = s.GetOptionalString("weight");
                Color = s.GetOptionalString("color");
                Color2 = s.GetOptionalString("color2");
                Opacity = s.GetOptionalString("opacity");
                LineStyle = s.GetOptionalEnum<StrokeLineStyle>("linestyle");
                MiterLimit = s.GetOptionalDouble("miterlimit");
                JoinStyle = s.GetOptionalEnum<StrokeJoinStyle>("joinstyle");
                EndCap = s.GetOptionalEnum<StrokeEndCap>("endcap");
                DashStyle = s.GetOptionalString("dashstyle");
                InsetPen = s.GetOptionalString("insetpen");
                FillType = s.GetOptionalEnum<FillType>("filltype");
                Source = s.GetOptionalString("src");
                ImageAspect = s.GetOptionalEnum<ImageAspect>("imageaspect");
                ImageSize = s.GetOptionalString("imagesize");
                ImageAlignShape = s.GetOptionalString("imagealignshape");
                StartArrow = s.GetOptionalEnum<StrokeArrowType>("startarrow");
                StartArrowWidth = s.GetOptionalEnum<StrokeArrowWidth>("startarrowwidth");
                StartArrowLength = s.GetOptionalEnum<StrokeArrowLength>("startarrowlength");
                EndArrow = s.GetOptionalEnum<StrokeArrowType>("endarrow");
                EndArrowWidth = s.GetOptionalEnum<StrokeArrowWidth>("endarrowwidth");
                EndArrowLength = s.GetOptionalEnum<StrokeArrowLength>("endarrowlength");
                HRef = s.GetOptionalString(VmlConstants.OfficeNamespace + "href");
                AltHRef = s.GetOptionalString(VmlConstants.OfficeNamespace + "althref");
                Title = s.GetOptionalString(VmlConstants.OfficeNamespace + "title");
                ForceDash = s.GetOptionalString(VmlConstants.OfficeNamespace + "forcedash");
            }
        }

        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext s = context.Write(VmlConstants.OfficeNamespace + name))
            {
                s.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
                s.SetOptionalString("on", On);
                s.SetOptionalString("weight", Weight);
                s.SetOptionalString("color", Color);
                s.SetOptionalString("color2", Color2);
                s.SetOptionalString("opacity", Opacity);
                s.SetOptionalEnum("linestyle", LineStyle);
                s.SetOptionalDouble("miterlimit", MiterLimit);
                s.SetOptionalEnum("joinstyle", JoinStyle);
                s.SetOptionalEnum("endcap", EndCap);
                s.SetOptionalString("dashstyle", DashStyle);
                s.SetOptionalString("insetpen", InsetPen);
                s.SetOptionalEnum("filltype", FillType);
                s.SetOptionalString("src", Source);
                s.SetOptionalEnum("imageaspect", ImageAspect);
                s.SetOptionalString("imagesize", ImageSize);
                s.SetOptionalString("imagealignshape", ImageAlignShape);
                s.SetOptionalEnum("startarrow", StartArrow);
                s.SetOptionalEnum("startarrowwidth", StartArrowWidth);
                s.SetOptionalEnum("startarrowlength", StartArrowLength);
                s.SetOptionalEnum("endarrow", EndArrow);
                s.SetOptionalEnum("endarrowwidth", EndArrowWidth);
                s.SetOptionalEnum("endarrowlength", EndArrowLength);
                s.SetOptionalString(VmlConstants.OfficeNamespace + "href", HRef);
                s.SetOptionalString(VmlConstants.OfficeNamespace + "althref", AltHRef);
                s.SetOptionalString(VmlConstants.OfficeNamespace + "title", Title);
                s.SetOptionalString(VmlConstants.OfficeNamespace + "forcedash", ForceDash);
            }
        }
    }
}
