/*
 * Base for chart units. It routes the explicit IOfficeXmlSerializable calls to the abstract
 * ReadXmlCore and WriteXmlCore, which subclasses override.
 */
using System;
using Office.Core.Serialization;
namespace Office.Chart
{
  public abstract class Unit : IOfficeXmlSerializable
  {
    internal abstract void ReadXmlCore(ReadContext context);
    internal abstract void WriteXmlCore(WriteContext context);

    #region IOfficeXmlSerializable Members

    void IOfficeXmlSerializable.ReadXml(ReadContext context)
    {
      ReadXmlCore(context);
    }

    void IOfficeXmlSerializable.WriteXml(WriteContext context)
    {
      WriteXmlCore(context);
    }

    #endregion

    internal static Unit ReadFrom(ReadContext context)
    {
      // Dispatches on the current element name: "custUnit" builds a CustomUnit and "builtInUnit" a
      // BuiltInUnit, each then reading itself through the interface. Any other name throws
      // NotSupportedException.
      switch (context.ReaderLocalName)
      {
        case "custUnit":
          {
            Unit unit = new CustomUnit();
            ((IOfficeXmlSerializable)unit).ReadXml(context);
            return unit;
          }
        case "builtInUnit":
          {
            Unit unit = new BuiltInUnit();
            ((IOfficeXmlSerializable)unit).ReadXml(context);
            return unit;
          }
      }
      throw new NotSupportedException();
    }
  }
}
