using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// How a 3D chart is viewed (view3D): its rotation about the two axes, its height and depth
    /// as percentages of its width, whether the axes stay at right angles, and the field of view.
    /// A value left null is not written, and the application's default applies.
    /// </summary>
    public class View3D : IOfficeXmlSerializable
    {
        /// <summary>
        /// Rotation about the x axis in degrees, from -90 to 90.
        /// </summary>
        public int? RotationX { get; set; }

        public int? HeightPercent { get; set; }

        /// <summary>
        /// Rotation about the y axis in degrees, from 0 to 360.
        /// </summary>
        public int? RotationY { get; set; }

        public int? DepthPercent { get; set; }

        public bool? RightAngleAxes { get; set; }

        /// <summary>
        /// The field of view in half degrees, from 0 to 240.
        /// </summary>
        public int? Perspective { get; set; }

        public ExtensionElement Extension { get; set; }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext reader = context.Read("view3D"))
            {
                RotationX = reader.ReadOptionalElementIntegerAttribute("rotX");
                HeightPercent = reader.ReadOptionalElementIntegerAttribute("hPercent");
                RotationY = reader.ReadOptionalElementIntegerAttribute("rotY");
                DepthPercent = reader.ReadOptionalElementIntegerAttribute("depthPercent");
                RightAngleAxes = reader.ReadOptionalElementBooleanAttribute("rAngAx");
                Perspective = reader.ReadOptionalElementIntegerAttribute("perspective");
                Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext writer = context.Write("view3D"))
            {
                writer.WriteOptionalElementIntegerAttribute("rotX", RotationX);
                writer.WriteOptionalElementIntegerAttribute("hPercent", HeightPercent);
                writer.WriteOptionalElementIntegerAttribute("rotY", RotationY);
                writer.WriteOptionalElementIntegerAttribute("depthPercent", DepthPercent);
                writer.WriteOptionalElementBooleanAttribute("rAngAx", RightAngleAxes);
                writer.WriteOptionalElementIntegerAttribute("perspective", Perspective);
                writer.WriteOptionalElement(Extension);
            }
        }
    }
}
