/*
 * Reads and writes a pivotFmt element: an integer idx attribute followed by optional shape
 * properties, text body, marker, data label and extension list children, all held in private
 * fields that no other member exposes.
 */
using Office.Core.Serialization;
using Office.Drawing;


namespace  Office.Chart
{
    internal class PivotFormat : IOfficeXmlSerializable
    {
        /// <summary>
        /// Reads the xml.
        /// </summary>
        public void ReadXml(ReadContext context)
        {
            using (ReadContext pFormatContext = context.Read("pivotFmt"))
            {
                // idx is read as a required attribute; the five children after it are read in a
                // fixed order (spPr, txPr, marker, dLbl, extLst), and WriteXml emits them in that
                // same order.
                this._idx = pFormatContext.ReadElementIntegerAttribute("idx");
                this._spPr = pFormatContext.ReadOptionalElement<ShapeProperties>("spPr");
                this._txPr = pFormatContext.ReadOptionalElementAs<TextBody>("txPr");
                this._marker = pFormatContext.ReadOptionalElement<Marker>("marker");
                this._dLbl = pFormatContext.ReadOptionalElement<DataLabel>("dLbl");
                this._extLst = pFormatContext.ReadOptionalElement<ExtensionList>("extLst");
            }
        }

        /// <summary>
        /// Writes the xml.
        /// </summary>
        public void WriteXml(WriteContext context)
        {
            using (WriteContext pFormatContext = context.Write("pivotFmt"))
            {
                pFormatContext.WriteElementIntegerAttribute("idx", this._idx);
                pFormatContext.WriteOptionalElement(this._spPr);
                // txPr goes through the As variant with an explicit name, matching
                // ReadOptionalElementAs on the read side, while the other children are written
                // without a name.
                pFormatContext.WriteOptionalElementAs(this._txPr, "txPr");
                pFormatContext.WriteOptionalElement(this._marker);
                pFormatContext.WriteOptionalElement(this._dLbl);
                pFormatContext.WriteOptionalElement(this._extLst);
            }
        }        
        #region fields
        private int _idx;
        private ShapeProperties _spPr;
        private TextBody _txPr;
        private Marker _marker;
        private DataLabel _dLbl;
        private ExtensionList _extLst;
        #endregion

    }
}
