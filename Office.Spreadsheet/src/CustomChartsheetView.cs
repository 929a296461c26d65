/*
 * Holds one custom view of a chart sheet and moves it to and from a customSheetView XML element.
 * ReadXml fills the private fields from attributes and optional child elements, and WriteXml emits
 * them again in the same order. No other member exposes the fields, so this state lives only for
 * the round trip.
 */
using System.Text;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class CustomChartsheetView : IOfficeXmlSerializable
    {
        const string xmlName = "customSheetView";

        string _guid;
        uint _scale;
        SheetState _state;
        bool _zoomToFit;

        PageMargins _pageMargins;
        ChartSheetPageSetup _pageSetup;
        HeaderFooter _headerFooter;
        
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (ReadContext reader = context.Read(xmlName))
            {
                _guid = reader.GetString("guid");
                // The defaults here (scale 100, Visible, zoomToFit false) are repeated in
                // WriteXml; change both sides together so a read followed by a write keeps the
                // same values.
                _scale = reader.GetOptionalUInteger("scale", 100);
                _state = reader.GetOptionalEnum<SheetState>("state", SheetState.Visible);
                _zoomToFit = reader.GetOptionalBoolean("zoomToFit", false);

                _pageMargins = reader.ReadOptionalElement<PageMargins>("pageMargins");
                _pageSetup = reader.ReadOptionalElement<ChartSheetPageSetup>("pageSetup");
                _headerFooter = reader.ReadOptionalElement<HeaderFooter>("headerFooter");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext writer = context.Write(xmlName))
            {
                writer.SetString("guid", _guid);
                writer.SetOptionalUInteger("scale", this._scale, 100);
                writer.SetOptionalEnum("state", this._state, SheetState.Visible);
                writer.SetOptionalBoolean("zoomToFit", this._zoomToFit, false);

                // Children are written as pageMargins, pageSetup, headerFooter, matching the read
                // order.
                writer.WriteOptionalElement(_pageMargins);
                writer.WriteOptionalElement(_pageSetup);
                writer.WriteOptionalElement(_headerFooter);
            }
        }

        #endregion
    }
}
