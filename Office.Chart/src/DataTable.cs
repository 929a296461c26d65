/*
 * Holds the formatting of the data table drawn with a chart and round-trips it as a dTable
 * element. ReadXml fills each private field from an optional child element, and WriteXml emits
 * them back in the same order. A table read from a document is therefore written out with the same
 * settings.
 */
using System.Linq;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// Specifies the data table that is shown with a chart.
    /// </summary>
    public class DataTable : IOfficeXmlSerializable
    {
        #region Read XML
        /// <summary>
        /// Reads data from a XML stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for reader to chart.
        /// </param>
        public void ReadXml(ReadContext context)
        {
            using (ReadContext read = context.Read("dTable"))
            {
                // The four flags are nullable, so an absent element stays null instead of becoming
                // false. This keeps "not specified" apart from an explicit off value.
                _showHorzBorder
                    = read.ReadOptionalElementBooleanAttribute(
                    "showHorzBorder");
                _showVertBorder
                    = read.ReadOptionalElementBooleanAttribute(
                    "showVertBorder");
                _showOutline
                    = read.ReadOptionalElementBooleanAttribute(
                    "showOutline");
                _showKeys
                    = read.ReadOptionalElementBooleanAttribute(
                    "showKeys");
                _spPr
                    = read.ReadOptionalElement<ShapeProperties>("spPr");
                // Text properties are read by element name through ReadOptionalElementAs, matching
                // the WriteOptionalElementAs call with the same txPr name on write.
                _txPr
                    = read.ReadOptionalElementAs<TextBody>("txPr");
                _extLst
                    = read.ReadOptionalElement<ExtensionList>("extLst");
            }
        }

        #endregion
        #region Write XML
        /// <summary>
        /// Writes data from a stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for writter of chart.
        /// </param>
        public void WriteXml(WriteContext context)
        {
            using (WriteContext write = context.Write("dTable"))
            {
                // Written in the same order as the reads in ReadXml, so a written table can be
                // read back by that method; change both lists together.
                write.WriteOptionalElementBooleanAttribute(
                    "showHorzBorder", _showHorzBorder);
                write.WriteOptionalElementBooleanAttribute(
                    "showVertBorder", _showVertBorder);
                write.WriteOptionalElementBooleanAttribute(
                    "showOutline", _showOutline);
                write.WriteOptionalElementBooleanAttribute(
                    "showKeys", _showKeys);
                write.WriteOptionalElement(_spPr);
                write.WriteOptionalElementAs(_txPr, "txPr");
                write.WriteOptionalElement(_extLst);
            }
        }
        #endregion

        private bool? _showHorzBorder;
        private bool? _showVertBorder;
        private bool? _showOutline;
        private bool? _showKeys;
        private ShapeProperties _spPr;
        private TextBody _txPr;
        private ExtensionList _extLst;
    }
}
