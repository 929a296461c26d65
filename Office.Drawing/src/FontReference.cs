/*
 * Pairs a font collection index with a color and serializes them as a "fontRef" element, with the
 * index as the required "idx" enum attribute and the color as an optional child. Reading and
 * writing are explicit interface members, so they are reachable only through
 * IOfficeXmlSerializable, and both handle the index before the color.
 */
using System;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class FontReference : IOfficeXmlSerializable
    {
        private ColorBase color;
        private FontCollectionIndex idx;

        public FontCollectionIndex Index
        {
            get { return idx; }
            set { idx = value; }
        }

        public ColorBase Color
        {
            get { return  color; }
            set { color = value; }
        }


        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var c = context.Read("fontRef"))
            {
                Index = c.GetEnum<FontCollectionIndex>("idx");
                Color = ColorBase.ReadOptionalColor(c);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("fontRef"))
            {
                c.SetEnum("idx", Index);
                c.WriteOptionalElement(Color);
            }
        }

    }
}
