/*
 * Holds a 3D scene's camera and light rig, plus an optional backdrop and extension list, and reads
 * and writes them as a scene3d element. Both directions use the same child order: camera, light
 * rig, backdrop, then extension list. Only the camera and light rig are exposed as properties; the
 * backdrop and extension list are reachable only through serialization.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    public class Scene3D : IOfficeXmlSerializable
    {
        internal const string xmlName = "scene3d";
        Camera camera;
        LightRig lightRig;
        Backdrop backDrop = null;
        OfficeArtExtensionList extLst = null;

        public Camera Camera
        {
            get { return camera; }
            set { camera = value; }
        }

        public LightRig LightRig
        {
            get { return lightRig; }
            set { lightRig = value; }
        }

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            // Reading names the DrawingML main namespace URI directly and passes false to
            // ReadAndSwitch, while writing uses DrawingConstants.DrawingNamespace.
            using (ReadContext c = context.ReadAndSwitch(xmlName, 
                "http://schemas.openxmlformats.org/drawingml/2006/main",
            false))
            {
                c.PassAttributes();

                // Camera is set through its property and the light rig through its field, which
                // has the same effect because both accessors are plain. The backdrop and extLst
                // are optional children and stay null when absent.
                this.Camera = c.ReadElement<Camera>();
                this.lightRig = c.ReadElement<LightRig>();

                this.backDrop = c.ReadOptionalElement<Backdrop>("backdrop");

                this.extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext c = context.WriteAndSwitch(xmlName,
                DrawingConstants.DrawingNamespace))
            {
                // Camera and LightRig go through WriteElement rather than the optional variant, so
                // this path treats them as required.
                c.WriteElement(this.Camera);
                c.WriteElement(this.LightRig);
                c.WriteOptionalElement(backDrop);
                c.WriteOptionalElement(extLst);
            }
        }

        #endregion
    }
}
