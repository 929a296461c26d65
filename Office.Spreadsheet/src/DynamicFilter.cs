using System;

using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
  /// <summary>
  /// Provides the filtering options for a range or table.
  /// </summary>
  public class DynamicFilter : Filter
  {
    /// <summary>
    /// Type holds the enum's zero value until it is set or read from XML.
    /// </summary>
    DynamicFilterType _type;
    double? _val;
    double? _maxValue;

    #region constant strings

    /// <summary>
    /// Reading and writing share one name, which keeps the element name in step.
    /// </summary>
    const string xmlName = "dynamicFilter";

    #endregion

    /// <summary>
    /// dynamicFilterType is required. val and maxVal are optional and stay null when absent.
    /// </summary>
    internal override void ReadXmlCore(ReadContext context)
    {
      using (ReadContext r = context.Read(xmlName))
      {
        Type = r.GetEnum<DynamicFilterType>("dynamicFilterType");
        Value = r.GetOptionalDouble("val");
        MaxValue = r.GetOptionalDouble("maxVal");
      }
    }

    /// <summary>
    /// Attribute names must match ReadXmlCore for the filter to round-trip. A null Value or
    /// MaxValue goes through the optional setter.
    /// </summary>
    internal override void WriteXmlCore(WriteContext context)
    {
      using (WriteContext w = context.Write(xmlName))
      {
        w.SetEnum<DynamicFilterType>("dynamicFilterType", Type);
        w.SetOptionalDouble("val", Value);
        w.SetOptionalDouble("maxVal", MaxValue);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Office.Spreadsheet.DynamicFilterType"/> to apply.
    /// </summary>
    public DynamicFilterType Type
    {
      get { return _type; }
      set { _type = value; }
    }


    /// <summary>
    /// Gets or sets the threshold value used to calculate the dynamic criteria.
    /// </summary>
    /// <remarks>
    /// This value is used for filters of <see cref="Office.Spreadsheet.DynamicFilterType"/>	 <b>percent</b>.
    /// <para/>
    /// It can also be used for the lower bound of filters of <see cref="Office.Spreadsheet.DynamicFilterType"/>	
    /// <see cref="Office.Spreadsheet.DynamicFilterType.MonthToDate"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.QuarterToDate"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.YearToDate"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.Today"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.Tomorrow"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.Yesterday"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.NextMonth"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.NextQuarter"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.NextWeek"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.NextYear"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.LastMonth"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.LastQuarter"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.LastWeek"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.LastYear"/>
    /// </remarks>
    public double? Value
    {
      // The value is stored as given, and nothing checks that it suits the current Type.
      get { return _val; }
      set { _val = value; }
    }


    /// <summary>
    /// Gets or sets a third value to calculate the dynamic criteria.
    /// </summary>
    /// <remarks>
    /// The value of the property is used as the upper bound for date filters with ranges beginning
    /// <see cref="Office.Spreadsheet.DynamicFilterType.MonthToDate"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.QuarterToDate"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.YearToDate"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.Today"/>			
    /// <see cref="Office.Spreadsheet.DynamicFilterType.Tomorrow"/>
    ///	<see cref="Office.Spreadsheet.DynamicFilterType.Yesterday"/>
    /// </remarks>
    public double? MaxValue
    {
      // The value is stored as given and is not compared with Value.
      get { return _maxValue; }
      set { _maxValue = value; }
    }

    #region Filter overrides

    internal override bool GetValue(Cell cell)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
