/*
 * Carries a chart sheet's pageSetup element through a read and write cycle: ten print attributes
 * such as paper size, orientation, DPI and copies, plus an optional binary printer-settings part
 * linked by a relationship id. ReadXml fills the private fields, using a fixed default for each
 * absent attribute, and loads the linked part's bytes into memory. WriteXml emits the same
 * attributes against the same defaults and, when bytes are held, stores them in a new related part
 * and writes its id. The fields have no other accessors, so WriteXml writes back what ReadXml
 * read.
 */
using System.IO;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class ChartSheetPageSetup : IOfficeXmlSerializable
    {
        const string xmlName = "pageSetup";

        public void ReadXml(ReadContext context)
        {
            // The scoped context replaces the parameter, so every attribute below is read from the
            // pageSetup element.
            using (context = context.Read(xmlName))
            {
                _paperSize = context.GetOptionalUInteger("paperSize", 1);
                _firstPageNumber = context.GetOptionalUInteger("firstPageNumber", 1);
                _orientation = context.GetOptionalEnum<Core.Orientation>("orientation", Core.Orientation.Default);
                _usePrinterDefaults = context.GetOptionalBoolean("usePrinterDefaults", true);
                _blackAndWhite = context.GetOptionalBoolean("blackAndWhite", false);
                _draft = context.GetOptionalBoolean("draft", false);
                _useFirstPageNumber = context.GetOptionalBoolean("useFirstPageNumber", false);
                _horizontalDpi = context.GetOptionalUInteger("horizontalDpi", 600U);
                _verticalDpi = context.GetOptionalUInteger("verticalDpi", 600U);
                _copies = context.GetOptionalUInteger("copies", 1);

                // The id attribute is in the relationship namespace; when it is missing, data
                // keeps whatever it held before.
                string id = context.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
                if (id != null)
                {
                    using (Stream stream = context.OpenRelatedStream(id))
                    {
                        // The buffer is sized from the stream's Length, so the related stream must
                        // report its length; ReadFully then fills the whole array.
                        data = new byte[stream.Length];
                        StreamUtilities.ReadFully(stream, data);
                    }
                }
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (context = context.Write(xmlName))
            {
                context.SetOptionalUInteger("paperSize", _paperSize, 1);
                context.SetOptionalUInteger("firstPageNumber", _firstPageNumber, 1);
                context.SetOptionalEnum<Core.Orientation>("orientation", _orientation, Core.Orientation.Default);
                context.SetOptionalBoolean("usePrinterDefaults", _usePrinterDefaults, true);
                context.SetOptionalBoolean("blackAndWhite", _blackAndWhite, false);
                context.SetOptionalBoolean("draft", _draft, false);
                context.SetOptionalBoolean("useFirstPageNumber", _useFirstPageNumber, false);
                context.SetOptionalUInteger("horizontalDpi", _horizontalDpi, 600U);
                context.SetOptionalUInteger("verticalDpi", _verticalDpi, 600U);
                context.SetOptionalUInteger("copies", _copies, 1);
                if (data != null)
                {
                    string id;
                    // CreateRelatedStream gets a file name pattern with a {0} placeholder, a
                    // content type and a relationship type, and returns the new relationship id,
                    // which is written as the id attribute so ReadXml can reopen the part.
                    using (Stream stream = context.CreateRelatedStream("printerSetting{0}.bin", SpreadsheetConstants.PrinterSettingsContentType, SpreadsheetConstants.PrinterSettings, out id))
                    {
                        stream.Write(data, 0, data.Length);
                        context.SetString(OfficeConstants.RelationshipNamespace + "id", id);
                    }
                }
            }
        }

        bool _blackAndWhite;
        uint _copies;
        bool _draft;
        uint _firstPageNumber;
        uint _horizontalDpi;
        Core.Orientation _orientation;
        uint _paperSize;
        bool _useFirstPageNumber;
        bool _usePrinterDefaults;
        uint _verticalDpi;

        byte[] data;
    }
}
