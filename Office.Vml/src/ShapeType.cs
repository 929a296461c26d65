using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// A shape definition (v:shapetype) that shapes refer to by its id through their type
    /// attribute. Reading one registers it with the ShapeTypeResolver of the read, if there is
    /// one, which hands it to the shapes that wait for it.
    /// </summary>
    public class ShapeType : IOfficeXmlSerializable
    {
        internal const string xmlName = "shapetype";

        readonly AllCoreAttributes _core = new AllCoreAttributes();
        readonly AllShapeAttributes _shape = new AllShapeAttributes();
        readonly List<ShapeElement> _elements = new List<ShapeElement>();

        public string Id
        {
            get { return _core.CoreAttributes.Id; }
            set { _core.CoreAttributes.Id = value; }
        }

        public string Adj { get; set; }

        public string Path { get; set; }

        public string Master { get; set; }

        public List<ShapeElement> Elements
        {
            get { return _elements; }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.VmlNamespace + xmlName))
            {
                _core.ReadXml(c);
                _shape.ReadXml(c);
                Adj = c.GetOptionalString("adj");
                Path = c.GetOptionalString("path");
                Master = c.GetOptionalString(VmlConstants.OfficeNamespace + "master");
                _elements.Clear();
                _elements.AddRange(ReadHelper.ReadMany(() => ShapeElement.ReadShapeElement(c)));
                var resolver = c.GetData<ShapeTypeResolver>();
                if (resolver != null)
                    resolver.Add(this);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.VmlNamespace + xmlName))
            {
                _core.WriteXml(c);
                _shape.WriteXml(c);
                c.SetOptionalString("adj", Adj);
                c.SetOptionalString("path", Path);
                c.SetOptionalString(VmlConstants.OfficeNamespace + "master", Master);
                c.WriteElements(_elements);
            }
        }
    }
}
