using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The handles of a shape (v:handles), one h element each.
    /// </summary>
    internal class Handles : ShapeElement
    {
        internal const string xmlName = "handles";

        readonly List<Handle> _handles = new List<Handle>();

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.VmlNamespace + xmlName))
            {
                _handles.Clear();
                _handles.AddRange(c.ReadOptionalWhile<Handle>("h"));
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.VmlNamespace + xmlName))
            {
                c.WriteElements(_handles);
            }
        }
    }
}
