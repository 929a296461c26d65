/*
 * Reads and writes a VML polyline element: the points attribute, the shared shape attributes, then
 * child elements that are either ink or other shape elements. Children are kept in one list and
 * written back in the order they were read.
 */
using Office.Core.Serialization;
using Office.Vml.Drawing;
using Office.Vml.Serialization;
using System.Collections.Generic;
using System.Windows;

namespace Office.Vml
{
    internal class Polyline : ShapeBase
    {
        internal const string xmlName = "polyline";

        private string _points;

        /// <summary>
        /// Each entry wraps either an Ink or a ShapeElement, so ink and other children keep their
        /// relative order.
        /// </summary>
        List<ShapeElementOrInk> _elements = new List<ShapeElementOrInk>();

        public override void ReadXml(ReadContext context)
        {
            using (ReadContext readContext = context.Read(VmlConstants.VmlNamespace + "polyline"))
            {
                _points = readContext.GetOptionalString("points");

                ReadShapeAttributes(readContext);

                // The loop ends when no child element remains, so each branch must consume the
                // element it reads.
                while (readContext.ReaderLocalName != null)
                {
                    if (readContext.ReaderLocalName == "ink")
                    {
                        _elements.Add(new ShapeElementOrInk(readContext.ReadElement<Ink>()));
                    }
                    else
                    {
                        _elements.Add(new ShapeElementOrInk(ShapeElement.ReadShapeElement(readContext)));
                    }
                }
            }
        }

        public override void WriteXml(WriteContext context)
        {
            using (WriteContext writeContext = context.Write(VmlConstants.VmlNamespace + "polyline"))
            {
                writeContext.SetOptionalString("points",_points);
                WriteShapeAttributes(writeContext);
                foreach (ShapeElementOrInk element in _elements)
                {
                    // Entries without ink are written through their shape element.
                    if (element.Ink != null)
                    {
                        writeContext.WriteElement(element.Ink);
                    }
                    else
                    {
                        writeContext.WriteElement(element.Element);
                    }
                }
            }
        }
    }
}
