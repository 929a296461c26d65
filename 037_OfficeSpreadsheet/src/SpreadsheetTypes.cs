namespace Office.Spreadsheet
{
    using System.Collections.Generic;

    /// <summary>
    /// Selects which base date serial numbers count from when a workbook converts dates to doubles.
    /// </summary>
    public enum DateTimeOrigin
    {
        Origin1900 = 0,
        Origin1904 = 1,
    }

    /// <summary>
    /// The numeric codes are explicit and not in declaration order, so they must not be renumbered;
    /// Null is 0, which is also the default value of this enum.
    /// </summary>
    public enum ErrorType
    {
        Value = 15,
        Name = 29,
        Div0 = 7,
        NA = 42,
        Num = 36,
        Ref = 23,
        Null = 0,
    }

    public interface IArray : IEnumerable<object>
    {
        object this[int row, int column] { get; }

        int RowCount { get; }

        int ColumnCount { get; }
    }
}
