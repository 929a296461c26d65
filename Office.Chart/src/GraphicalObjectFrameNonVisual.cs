/*
 * Reads and writes an nvGraphicFramePr element holding non-visual drawing properties followed by
 * non-visual graphic frame properties, in that order both ways. Both getters create defaults on
 * first access, and the writer goes through the getters, so writing always emits both children
 * even when nothing was set or read.
 */
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    internal class GraphicalObjectFrameNonVisual : IOfficeXmlSerializable
    {
        private NonVisualGraphicFrameProperties _cNvGraphicFramePr;
        private NonVisualDrawingProperties _cNvPr;

        public NonVisualDrawingProperties NonVisualDrawingProperties
        {
            get
            {
                // Default identity when none was set or read: id 0 and a fixed display name.
                if (_cNvPr == null)
                {
                    _cNvPr = new NonVisualDrawingProperties();
                    _cNvPr.Id = 0;
                    _cNvPr.Name = "Graphical object";
                }
                return _cNvPr;
            }
            set { _cNvPr = value; }
        }

        public NonVisualGraphicFrameProperties NonVisualGraphicFrameProperties
        {
            get
            {
                if (_cNvGraphicFramePr == null)
                {
                    _cNvGraphicFramePr = new NonVisualGraphicFrameProperties();
                }
                return _cNvGraphicFramePr;
            }
            set { _cNvGraphicFramePr = value; }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var reader = context.Read("nvGraphicFramePr"))
            {
                // Reading assigns the fields directly, replacing any earlier values; this child
                // order must match the writer's.
                this._cNvPr = reader.ReadElement<NonVisualDrawingProperties>();
                this._cNvGraphicFramePr = reader.ReadElement<NonVisualGraphicFrameProperties>();
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var writer = context.Write("nvGraphicFramePr"))
            {
                writer.WriteElement(NonVisualDrawingProperties);
                writer.WriteElement(NonVisualGraphicFrameProperties);
            }
        }
    }
}
