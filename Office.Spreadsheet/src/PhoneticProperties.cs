/*
 * Reads and writes a phoneticPr element. ReadXml loads the font id, then the type and alignment,
 * falling back to full-width katakana and left alignment when they are absent. WriteXml writes the
 * same three values, passing the same defaults to the optional setters.
 */
using System;
using System.Text;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class PhoneticProperties : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext node = context.Read("phoneticPr"))
            {
                this.FontId = node.GetString("fontId");
                // These defaults match the ones WriteXml passes, so a change to one pair must be
                // made to the other.
                this.Type = node.GetOptionalEnum("type", PhoneticType.FullWidthKatakana);
                this.Alignment = node.GetOptionalEnum("alignment", PhoneticAlignment.Left);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext node = context.Write("phoneticPr"))
            {
                node.SetString("fontId", this.FontId);
                node.SetOptionalEnum("type", this.Type, PhoneticType.FullWidthKatakana);
                node.SetOptionalEnum("alignment", this.Alignment, PhoneticAlignment.Left);
            }
        }

        #endregion

        public string FontId { get; set; }

        public PhoneticType Type { get; set; }

        public PhoneticAlignment Alignment { get; set; }
    }
}
