/*
 * Holds one protectedRange element of a worksheet: an optional password and security descriptor
 * plus the required sqref and name, copied to and from XML attributes of the same names.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet {
  public class ProtectedRange : IOfficeXmlSerializable {
    private string password;

    private string sqref;

    private string name;

    private string securityDescriptor;

    /// <summary>
    /// sqref and name use required getters, while password and securityDescriptor use optional
    /// ones.
    /// </summary>
    void IOfficeXmlSerializable.ReadXml(ReadContext context) {
      using (ReadContext xc = context.Read("protectedRange")) {
        password = xc.GetOptionalString("password");
        sqref = xc.GetString("sqref");
        Name = xc.GetString("name");
        SecurityDescriptor = xc.GetOptionalString("securityDescriptor");
      }
    }

    void IOfficeXmlSerializable.WriteXml(WriteContext context) {
      using (WriteContext xc = context.Write("protectedRange")) {
        // Writing mirrors ReadXml's attributes and optionality, so a read followed by a write
        // keeps all four values.
        xc.SetOptionalString("password", password);
        xc.SetString("sqref", sqref);
        xc.SetString("name", Name);
        xc.SetOptionalString("securityDescriptor", SecurityDescriptor);
      }
    }

    public string Password {
      get {
        return this.password;
      }
      set {
        this.password = value;
      }
    }

    public string Sqref {
      get {
        return this.sqref;
      }
      set {
        this.sqref = value;
      }
    }

    public string Name {
      get {
        return this.name;
      }
      set {
        this.name = value;
      }
    }

    public string SecurityDescriptor {
      get {
        return this.securityDescriptor;
      }
      set {
        this.securityDescriptor = value;
      }
    }
  }
}
