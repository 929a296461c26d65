using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
  /// <summary>
  /// Specifies the visual appearance of a table.
  /// </summary>
  public class TableStyleInfo : IOfficeXmlSerializable
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Office.Spreadsheet.TableStyleInfo"/> class.
    /// </summary>
    public TableStyleInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Office.Spreadsheet.TableStyleInfo"/> class with the properties of the template table.
    /// </summary>
    /// <param name="table">The table that contains the properties to initialize this instance.</param>
    public TableStyleInfo(Table table)
    {
      // table.Style must be non-null, since its Name is read.
      ShowColumnStripes = table.ShowColumnStripes;
      ShowFirstColumn = table.ShowFirstColumn;
      ShowLastColumn = table.ShowLastColumn;
      ShowRowStripes = table.ShowRowStripes;
      Name = table.Style.Name;
    }

    #endregion

    #region IOfficeXmlSerializable implementation

    void IOfficeXmlSerializable.ReadXml(ReadContext context)
    {
      using (ReadContext r = context.Read("tableStyleInfo"))
      {
        // Absent flags read as false, ShowRowStripes included, while a new instance starts with it
        // true. An element read without attributes therefore differs from a default-constructed
        // instance.
        Name = r.GetOptionalString("name");
        ShowFirstColumn = r.GetOptionalBoolean("showFirstColumn", false);
        ShowLastColumn = r.GetOptionalBoolean("showLastColumn", false);
        ShowRowStripes = r.GetOptionalBoolean("showRowStripes", false);
        ShowColumnStripes = r.GetOptionalBoolean("showColumnStripes", false);
      }
    }

    void IOfficeXmlSerializable.WriteXml(WriteContext context)
    {
      using (WriteContext w = context.Write("tableStyleInfo"))
      {
        // Name uses the optional setter while the flags use the non-optional one, so false values
        // are written out too.
        w.SetOptionalString("name", Name);
        w.SetBoolean("showFirstColumn", ShowFirstColumn);
        w.SetBoolean("showLastColumn", ShowLastColumn);
        w.SetBoolean("showRowStripes", ShowRowStripes);
        w.SetBoolean("showColumnStripes", ShowColumnStripes);
      }
    }

    #endregion

    string _name;
    /// <summary>
    /// Gets or sets the name of the table style. If this value is null, table styling is disabled.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the first column of a table has a different formatting when compared to the rest of the table.
    /// </summary>
    public bool ShowFirstColumn { get; set; }

    /// <summary>
    /// Gets or sets a value that indicates whether the last column of a table has a different formatting when compared to the rest of the table.
    /// </summary>
    public bool ShowLastColumn { get; set; }

    /// <summary>
    /// Row stripes start on for the parameterless constructor, while the other flags start off.
    /// </summary>
    bool showRowStripes = true;
    /// <summary>
    /// Gets or sets a value that indicates whether alternating rows have a different formatting in a table.
    /// </summary>
    public bool ShowRowStripes
    {
      get { return showRowStripes; }
      set { showRowStripes = value; }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether alternating columns have a different formatting in a table.
    /// </summary>
    public bool ShowColumnStripes { get; set; }

    /// <summary>
    /// Applies the properties of the current instance to a table.
    /// </summary>
    /// <param name="table">The table to modify.</param>
    public void CopyTo(Table table)
    {
      // Only the four flags are applied, and Name is not written to the table.
      table.ShowColumnStripes = ShowColumnStripes;
      table.ShowFirstColumn = ShowFirstColumn;
      table.ShowLastColumn = ShowLastColumn;
      table.ShowRowStripes = ShowRowStripes;
    }
  }
}
