/*
 * Reads one anchored drawing object by choosing a typed element reader from the local name of the
 * current XML element.
 */
using System;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    internal sealed class ShapeHelper : IShapeReader
    {
        #region IShapeReader Members

        public IAnchored ReadContent(ReadContext context)
        {

            switch (context.ReaderLocalName)
            {
                case "graphicFrame":
                    // Actually this is our chart nested in a wrapping graphicFrame.
                    return context.ReadElement<GraphicFrame>();
                case "pic":
                    return context.ReadElement<Picture>();
                case "sp":
                    return context.ReadElement<Shape>();
                case "grpSp":
                    return context.ReadElement<GroupShape>();
                case "cxnSp":
                    return context.ReadElement<Connector>();
                default:
                    // Any other element name throws NotSupportedException instead of being
                    // skipped.
                    throw new NotSupportedException();
            }
        }

        #endregion
    }
}
