/*
 * Serializes the complement transform as an empty "comp" element. Reading and writing each open
 * that element and leave its body empty, so the transform carries no attributes or child elements
 * at all.
 */
using System;
using Office.Core.Serialization;

namespace Office.Drawing
{
    /// <summary>
    /// Represents a Color Transform of type complement
    /// </summary>
    public class ComplementTransform : ColorTransform
    {
        public override System.Windows.Media.Color Apply(System.Windows.Media.Color c)
        {
            throw new NotImplementedException();
        }

        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            using(context.Read("comp"))
            {}
        }

        internal override void WriteXmlCore(Office.Core.Serialization.WriteContext context)
        {
            using (context.Write("comp"))
            { }
        }
    }
}
