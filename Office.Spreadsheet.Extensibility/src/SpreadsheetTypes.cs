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
        // The names the workbook reads its date1904 setting into. Excel1900 is the 1900 system
        // with its missing 1900-02-29, which Origin1900 already follows.
        Gregorian1900 = Origin1900,
        Excel1900 = Origin1900,
        Gregorian1904 = Origin1904,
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
