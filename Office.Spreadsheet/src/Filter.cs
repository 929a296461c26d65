using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
  /// <summary>
  /// Provides the filtering options for a range or table.
  /// </summary>
  public abstract class Filter : IOfficeXmlSerializable
  {
    /// <summary>
    /// Returns a value that indicates if a cell meets the filter requirements.
    /// </summary>
    /// <param name="cell">The cell to analyze.</param>
    /// <returns><b>true</b> if meets the requirements, <b>false</b> otherwise.</returns>
    internal abstract bool GetValue(Cell cell);

    /// <summary>
    /// Because these members are internal abstract, only this assembly can derive concrete filters.
    /// The explicit interface methods just forward to them.
    /// </summary>
    internal abstract void ReadXmlCore(ReadContext context);

    void IOfficeXmlSerializable.ReadXml(ReadContext context)
    {
      ReadXmlCore(context);
    }

    internal abstract void WriteXmlCore(WriteContext context);

    void IOfficeXmlSerializable.WriteXml(WriteContext context)
    {
      WriteXmlCore(context);
    }
  }
}
