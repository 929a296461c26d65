using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// Ink data of a shape (o:ink): the ink itself, base64 as written, and whether it is an
    /// annotation.
    /// </summary>
    internal class Ink : ShapeElement
    {
        internal const string xmlName = "ink";

        public string Data { get; set; }
        public bool? Annotation { get; set; }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                Data = c.GetOptionalString("i");
                Annotation = c.GetOptionalBoolean("annotation");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalString("i", Data);
                c.SetOptionalBoolean("annotation", Annotation);
            }
        }
    }
}
