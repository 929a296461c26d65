/*
 * Declares an extension list type that plugs into Office XML serialization through public ReadXml
 * and WriteXml members.
 */
using System;
using Office.Core.Serialization;

namespace Office.Chart {
    public class ExtensionList : IOfficeXmlSerializable {
        #region IOfficeXmlSerializable Members

        public void ReadXml( ReadContext context ) {
            throw new NotImplementedException();
        }

        public void WriteXml( WriteContext context ) {
            throw new NotImplementedException();
        }

        #endregion
    }
}
