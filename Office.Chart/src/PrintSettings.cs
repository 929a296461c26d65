/*
 * Round-trips the print settings of a chart, keeping its page margins and page setup. Both read
 * and write are explicit interface implementations, so they are reached only through
 * IOfficeXmlSerializable.
 */
using Office.Core.Serialization;

namespace Office.Chart
{
    public class PrintSettings : IOfficeXmlSerializable
    {
        public PageMargins PageMargins
        {
            get
            {
                return this.pageMargins;
            }
            set
            {
                this.pageMargins = value;
            }
        }

        public PageSetup PageSetup
        {
            get
            {
                return this.pageSetup;
            }
            set
            {
                this.pageSetup = value;
            }
        }
        
        #region IOfficeXmlSerializable
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext read = context.Read("printSettings"))
            {
                // Attributes of printSettings are passed over. A headerFooter child, if present,
                // is consumed with ReadOuterXml and discarded, leaving the reader on the next
                // sibling before pageMargins is looked for.
                read.PassAttributes();
                if (read.ReaderLocalName == "headerFooter")
                {
                    read.Reader.ReadOuterXml();
                }
                this.PageMargins
                    = read.ReadOptionalElement<PageMargins>("pageMargins");
                this.PageSetup
                    = read.ReadOptionalElement<PageSetup>("pageSetup");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext write = context.Write("printSettings"))
            {
                // Header and footer content is not kept on read, so none of it is written here.
                write.WarnIf("headerFooter");
                write.WriteOptionalElement(this.PageMargins);
                write.WriteOptionalElement(this.PageSetup);
            }
        }
        #endregion

        PageMargins pageMargins;
        PageSetup pageSetup;
    }
}
