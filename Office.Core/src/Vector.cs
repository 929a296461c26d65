/*
 * Reads and writes a vt:vector element: the size and baseType attributes, then one child item per
 * entry, each read or written through Variant. On write, size is taken from the item count. On
 * read, items are collected until the child context's ReaderLocalName becomes null, which marks
 * the end of the child elements.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Core
{
    internal class Vector : IOfficeXmlSerializable
    {
        private VectorBaseType _baseType;
        private List<object> _items = new List<object>();

        public void ReadXml(ReadContext context)
        {
            using (ReadContext child = context.Read(OfficeConstants.VariantNamespace + "vector"))
            {
                child.GetInteger("size");
                _baseType = child.GetEnum<VectorBaseType>("baseType");
                while (child.ReaderLocalName != null)
                {
                    _items.Add(Variant.ReadItem(child));
                }
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext child = context.Write(OfficeConstants.VariantNamespace + "vector"))
            {
                child.SetInteger("size", _items.Count);
                child.SetEnum<VectorBaseType>("baseType", _baseType);
                foreach (object o in _items)
                {
                    Variant.WriteItem(o, child);
                }
            }
        }
    }
}
