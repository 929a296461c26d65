/*
 * Reads and writes a VML group element: its core and shape attribute sets, then an ordered list of
 * child items such as shapes, shape types, predefined shape kinds, diagrams, nested groups or
 * other shape elements. ReadXml opens the element in the VML namespace, fills the two lazily
 * created attribute objects, and hands each child to ReadGroupItem, which picks a type by local
 * name and reads it through the context. WriteXml emits the attributes and then the stored
 * children in the order they were read, so a read followed by a write keeps the child order.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Drawing;
using Office.Vml.Serialization;

namespace Office.Vml
{
    internal class Group : IOfficeXmlSerializable
    {
        internal const string xmlName = "group"; 

        /// <summary>
        /// Children of every kind share this one list in document order, so their relative order is
        /// kept when they are written back.
        /// </summary>
        private List<IOfficeXmlSerializable> Elements = new List<IOfficeXmlSerializable>();

        public void ReadXml(ReadContext context)
        {
            ReadContext vmlCtx = context.SwitchNamespace("urn:schemas-microsoft-com:vml", false);
            using (ReadContext ctx = vmlCtx.Read(xmlName))
            {
                AllCoreAttributes.ReadXml(ctx);
                AllShapeAttributes.ReadXml(ctx);
                // ReadGroupItem returns null only once the reader has no current element, and
                // otherwise returns an item or throws, so the inner loop takes every child and the
                // outer condition is then false as well.
                while (ctx.ReaderLocalName != null)
                {
                    IOfficeXmlSerializable element = ReadGroupItem(ctx);
                    while (element != null)
                    {
                        Elements.Add(element);
                        element = ReadGroupItem(ctx);
                    }
                }
            }
        }

        public void WriteXml(WriteContext context)
        {
            WriteContext vmlCtx = context.Switch(VmlConstants.VmlNamespace);
            using (WriteContext ctx = vmlCtx.Write(xmlName))
            {
                AllCoreAttributes.WriteXml(ctx);
                AllShapeAttributes.WriteXml(ctx);
                ctx.WriteElements(Elements);
            }
        }

        private AllCoreAttributes _allCore;

        /// <summary>
        /// Created on first access, so ReadXml and WriteXml never see null, and the values filled
        /// by reading are the ones later written.
        /// </summary>
        internal AllCoreAttributes AllCoreAttributes
        {
          get
          {
            if (_allCore == null)
            {
              _allCore = new AllCoreAttributes();
            }
            return _allCore;
          }
        }

        private AllShapeAttributes _allShape;

        internal AllShapeAttributes AllShapeAttributes
        {
          get
          {
            if (_allShape == null)
            {
              _allShape = new AllShapeAttributes();
            }
            return _allShape;
          }
        }

        /// <summary>
        /// Returns null when the reader has no current element; an element that
        /// ShapeElement.ReadShapeElement reads is returned like any other group item.
        /// </summary>
        internal static IOfficeXmlSerializable ReadGroupItem(ReadContext context)
        {
            if (context.ReaderLocalName == null)
            {
                return null;
            }
            // Matching is by exact local name against each type's xmlName constant, so a child
            // named group becomes a nested Group in this group's list.
            switch (context.ReaderLocalName)
            {
                case Group.xmlName:
                    return context.ReadElement<Group>();
                case Shape.xmlName:
                    return context.ReadElement<Shape>();
                case ShapeType.xmlName:
                    return context.ReadElement<ShapeType>();
                // Shape-types
                case Arc.xmlName:
                    return context.ReadElement<Arc>();
                case Curve.xmlName:
                    return context.ReadElement<Curve>();
                case Image.xmlName:
                    return context.ReadElement<Image>();
                case Line.xmlName:
                    return context.ReadElement<Line>();
                case Oval.xmlName:
                    return context.ReadElement<Oval>();
                case Polyline.xmlName:
                    return context.ReadElement<Polyline>();
                case Rect.xmlName:
                    return context.ReadElement<Rect>();
                case RoundRect.xmlName:
                    return context.ReadElement<RoundRect>();
                // Drawing
                case Office.Vml.Drawing.Diagram.xmlName:
                    return context.ReadElement<Office.Vml.Drawing.Diagram>();
                default:
                    // Any name not listed above is offered to ShapeElement.ReadShapeElement, and
                    // only when that also returns null does control reach the throw, which ends
                    // the whole read with the element name as its message.
                    ShapeElement element = ShapeElement.ReadShapeElement(context);
                    if (element != null)
                    {
                        return element;
                    }
                    break;
            }
            throw new NotImplementedException(context.ReaderLocalName);
        }
    }
}
