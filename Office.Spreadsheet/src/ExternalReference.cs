/*
 * Serializes an externalReference element whose only content is an id attribute in the
 * relationship namespace.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet {
  internal class ExternalReference : IOfficeXmlSerializable {
    private string id;

    void IOfficeXmlSerializable.ReadXml(ReadContext context) {
      using (ReadContext xc = context.Read("externalReference")) {
        // The id is read with GetString rather than an optional getter, so it is treated as
        // required.
        Id = xc.GetString(OfficeConstants.RelationshipNamespace + "id");
      }
    }

    void IOfficeXmlSerializable.WriteXml(WriteContext context) {
      using (WriteContext xc = context.Write("externalReference")) {
        xc.SetString(OfficeConstants.RelationshipNamespace + "id", Id);
      }
    }

    public string Id {
      get {
        return this.id;
      }
      set {
        this.id = value;
      }
    }
  }
}
