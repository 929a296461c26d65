/*
 * Implements the spreadsheet lookup and reference functions as static methods that return cell
 * values, cells, ranges or Errors values. Lookup and Match walk a one-row or one-column range
 * through a CellAccessor delegate, so one loop serves both orientations. Match picks one of three
 * search helpers by match_type. HLookup and VLookup share one scan over the table's first row or
 * column, and Transpose returns a view that swaps indices on each read.
 */
namespace Office.Spreadsheet.StandardAddIn {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.CompilerServices;

  using Office.Spreadsheet.Extensibility;

  [AddInFunctions]
  public static class LookupFunctions {
    /// <summary>
    /// Maps a zero-based position along a vector to its cell, hiding whether the vector is a row or
    /// a column.
    /// </summary>
    delegate ICell CellAccessor(int i);

    public static object Address([WorksheetContext] IWorksheet worksheet, int row_num, int column_num, [Optional(1)] int abs_num, [Optional(true)] bool A1, [Optional] string sheet_text) {
      return worksheet.Address(row_num, column_num, abs_num, A1, sheet_text);
    }

    public static object Areas(IRange range) {
      return range.Areas;
    }

    public static object Choose(double index_num, params object[] values) {
      // The index is floored before the range check, so 2.9 picks values[1], while 0.5 floors to 0
      // and gives #VALUE!.
      int index = (int)System.Math.Floor(index_num);
      if (index < 1 || index > values.Length)
        return Errors.ValueError;

      return values[index - 1];
    }

    [NoValueAccess]
    public static int Column([AcceptsFirstRangeCell] ICell cr) {
      // ColumnIndex is zero-based, while the function result is one-based.
      return cr.ColumnIndex + 1;
    }

    [NoValueAccess]
    public static object Columns(IRange array) {
      return array.ColumnSpan;
    }

    public static object GetPivotData() {
      throw new NotImplementedException();
    }

    public static object HLookup([AccessCellValue(AcceptNull = true)] object lookup_value, IRange table_array, int row_index_num, [Optional(true)] bool range_lookup) {
      if (lookup_value == null)
        return Errors.NaError;
      if (row_index_num < 1)
        return Errors.ValueError;
      if (row_index_num > table_array.RowSpan)
        return Errors.RefError;

      // minimumValue starts as NaN to mark that no candidate has been seen; with range_lookup it
      // then holds the largest header value found below lookup_value.
      IComparable minimumValue = Double.NaN, comparableLookupValue;
      int minimumColumn = -1;
      var headerRange = table_array.GetRowRange(0);
      foreach (var cell in headerRange.GetNonEmptyCells()) {
        // Only non-empty header cells of exactly the lookup value's runtime type are compared, so
        // a number never matches text.
        if (cell.Value == null || cell.Value.GetType() != lookup_value.GetType() || !(cell.Value is IComparable))
          continue;

        comparableLookupValue = (IComparable)cell.Value;
        // An exact match wins at once and ends the scan, whatever range_lookup says.
        if (comparableLookupValue.CompareTo(lookup_value) == 0) {
          minimumColumn = cell.ColumnIndex;
          break;
        }
        // Without range_lookup only exact matches count, so a miss falls through to #VALUE!.
        if (!range_lookup)
          continue;

        // Trace for headers 1, 3, 5 and lookup 4: the first cell replaces the NaN sentinel and,
        // being below 4, sets the column. 3 is below 4 and above 1, so it takes over. 5 is not
        // below 4, so the column of 3 is used.
        if (!(minimumValue is double) || !Double.IsNaN((double)minimumValue)) {
          if (comparableLookupValue.CompareTo(lookup_value) < 0 && minimumValue.CompareTo(comparableLookupValue) < 0) {
            minimumValue = comparableLookupValue;
            minimumColumn = cell.ColumnIndex;
          }
        } else {
          minimumValue = comparableLookupValue;
          if (minimumValue.CompareTo(lookup_value) < 0)
            minimumColumn = cell.ColumnIndex;
        }
      }

      // cell.ColumnIndex is a sheet column, so the table's own ColumnIndex is subtracted to get
      // the offset within table_array.
      if (minimumColumn >= 0)
        return table_array[row_index_num - 1, minimumColumn - table_array.ColumnIndex].Value;
      return Errors.ValueError;
    }

    public static object Hyperlink([WorksheetContext] IWorksheet worksheet, string location, [Optional] string friendly_name) {
      return worksheet.CreateHyperlink(location, friendly_name);
    }

    public static object Index([CellContext] ICell context, [AllowCellToRangeConversion] IRange array, [Optional] int? row_num, [Optional] int? column_num) {
      // An omitted row or column counts as 1.
      int row = row_num.HasValue ? row_num.Value : 1;
      int column = column_num.HasValue ? column_num.Value : 1;
      if (row < 0 || column < 0)
        return Errors.ValueError;
      // A zero row or column is replaced by the context cell's position within the array. For
      // example, a formula at sheet row index 6 with an array starting at row index 4 gives row 3.
      if (row == 0)
        row = context.RowIndex - array.RowIndex + 1;
      if (column == 0)
        column = context.ColumnIndex - array.ColumnIndex + 1;
      // Returns the cell at the one-based position itself, not its value.
      if (row <= array.RowSpan && column <= array.ColumnSpan)
        return array[row - 1, column - 1];
      // For a one-row array given only row_num, that number is read as a column, so INDEX(A1:D1,
      // 3) gives the third cell.
      if (array.RowSpan == 1 && !column_num.HasValue && row <= array.ColumnSpan)
        return array[0, row - 1];
      return Errors.RefError;
    }

    public static object Indirect([WorksheetContext] IWorksheet context, string ref_text, [Optional(true)] bool A1) {
      // Only same-sheet references in A1 style are handled; text containing "!" or A1 set to false
      // throws NotImplementedException.
      if (ref_text.Contains("!"))
        throw new NotImplementedException();
      if (!A1)
        throw new NotImplementedException();
      return context.GetRange(ref_text, A1);
    }

    public static object Lookup(IComparable lookup_value, IRange lookup_vector, IRange result_vector) {
      CellAccessor lookupAccessor;
      // A vector with one row is read across its columns; any other shape is read down its first
      // column.
      if (lookup_vector.RowSpan == 1) {
        lookupAccessor = delegate(int i) { return lookup_vector[0, i]; };
      } else {
        lookupAccessor = delegate(int i) { return lookup_vector[i, 0]; };
      }

      CellAccessor resultAccessor;
      if (result_vector.RowSpan == 1) {
        resultAccessor = delegate(int i) { return result_vector[0, i]; };
      } else {
        resultAccessor = delegate(int i) { return result_vector[i, 0]; };
      }

      // Total cell count, which equals the vector's length for a single row or column.
      int length = lookup_vector.RowSpan * lookup_vector.ColumnSpan;

      for (int i = 0; i < length; i++) {
        ICell cell = lookupAccessor(i);
        object value = cell.Value;
        if (value == null)
          continue;
        // Empty lookup cells are skipped, and the first value comparing equal returns the result
        // cell's value at the same position; there is no approximate match here.
        if (CellComparator.CompareValues(value, lookup_value) == 0)
          return resultAccessor(i).Value;
      }

      return Errors.NaError;
    }

    public static object Match(object lookup_value, IRange lookup_array, [Optional(1)] int match_type) {
      CellAccessor lookupAccessor;
      // Only a single row or a single column is searched; a two-dimensional range gives #N/A.
      if (lookup_array.RowSpan == 1) {
        lookupAccessor = delegate(int i) { return lookup_array[0, i]; };
      } else if (lookup_array.ColumnSpan == 1) {
        lookupAccessor = delegate(int i) { return lookup_array[i, 0]; };
      } else {
        return Errors.NaError;
      }

      // Clamps match_type to -1, 0 or 1, so 5 acts as 1 and -3 as -1.
      match_type = System.Math.Max(System.Math.Min(match_type, 1), -1);
      switch (match_type) {
        case 0: {
            int index = SearchExact(lookup_value, lookupAccessor, lookup_array.RowSpan * lookup_array.ColumnSpan);
            if (index == -1)
              return Errors.NaError;
            // Positions are zero-based internally and one-based in the result.
            return index + 1;
          }
        case -1: {
            // Trace for 30, 20, 10 with lookup 15: scanning from the end, 10 is below 15 and 20 is
            // not, so index 1 gives position 2.
            int index = SearchGreaterThanOrEqual(lookupAccessor, lookup_value, lookup_array.RowSpan * lookup_array.ColumnSpan);
            if (index < 0)
              return Errors.NaError;
            return index + 1;
          }
        case 1: {
            // Trace for 10, 20, 30 with lookup 25: the binary search probes 20 then 30 without an
            // exact hit, and the backward scan finds 20 as the last value not above 25, returning
            // position 2.
            int index = BinarySearchLessThanOrEqual(lookupAccessor, lookup_value, lookup_array.RowSpan * lookup_array.ColumnSpan);
            // The only negative index is -1 from the fallback scan, which means no value is less
            // than or equal, so #N/A is returned.
            if (index < 0)
              return Errors.NaError;
            return index + 1;
          }
        default: {
            throw new NotSupportedException();
          }
      }
    }

    /// <summary>
    /// Linear scan returning the first zero-based index whose value compares equal, or -1.
    /// </summary>
    static int SearchExact(object lookup_value, CellAccessor lookupAccessor, int length) {
      for (int i = 0; i < length; i++) {
        if (CellComparator.CompareValues(lookup_value, lookupAccessor(i).Value) == 0)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Binary search for an exact hit in ascending data; on a miss it falls back to
    /// SearchLessThanOrEqual, which returns the last position whose value is less than or equal.
    /// </summary>
    static int BinarySearchLessThanOrEqual(CellAccessor a, object value, int length) {
      int low = 0;
      int high = length - 1;

      while (low <= high) {
        // low + (high - low) / 2 keeps the midpoint from overflowing int, as low + high could.
        int index = low + (((high - low) >> 1));
        int comparison = CellComparator.CompareValues(a(index).Value, value);

        if (comparison == 0)
          return index;
        if (comparison < 0)
          low = index + 1;
        else
          high = index - 1;
      }

      return SearchLessThanOrEqual(a, value, length);
    }

    /// <summary>
    /// Scans backward, returning the highest index whose value compares less than or equal to
    /// value, or -1 when none does.
    /// </summary>
    static int SearchLessThanOrEqual(CellAccessor a, object value, int length) {
      for (int i = length - 1; i >= 0; i--) {
        int comparison = CellComparator.CompareValues(a(i).Value, value);
        if (comparison <= 0)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// For a range in descending order, returns the highest position whose value compares greater
    /// than or equal to value, or -1 when none does.
    /// </summary>
    static int SearchGreaterThanOrEqual(CellAccessor a, object value, int length) {
      for (int i = length - 1; i >= 0; i--) {
        int comparison = CellComparator.CompareValues(a(i).Value, value);
        if (comparison >= 0)
          return i;
      }
      return -1;
    }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "LookupFunctions.Offset(Object, Double, Double, Double, Double) is called by Excel.")]
    [VolatileFunction]
    public static object Offset(object cell, double rows, double columns, [AccessCellValue, Optional(1.0)] double height, [AccessCellValue, Optional(1.0)] double width) {
      IRange range;
      ICell baseCell;
      // A single cell is widened to a one-cell range; for a range, its top-left cell is the base
      // for the offsets.
      if (cell is ICell) {
        baseCell = (ICell)cell;
        range = ((ICell)cell).ToRange();
      } else if (cell is IRange) {
        range = (IRange)cell;
        baseCell = range[0, 0];
      } else {
        return Errors.ValueError;
      }

      if (height < 1 || width < 1)
        return Errors.ValueError;

      // A 1x1 result is taken by indexing the source range with the offsets.
      if (height == 1 && width == 1)
        return range[(int)rows, (int)columns].ToRange();

      // For larger results both corners are found from the base cell's sheet position, and
      // fractional offsets and sizes are truncated by the int casts. Example: a base at row 1,
      // column 1 with rows 1, columns 2, height 3 and width 2 spans rows 2 to 4 and columns 3 to
      // 4, zero-based.
      ICell topLeftCell = getOffsetOf(baseCell, (int)rows, (int)columns);
      ICell bottomRightCell = getOffsetOf(baseCell, (int)(rows + height - 1), (int)columns + (int)width - 1);

      return baseCell.Worksheet.CreateRange(topLeftCell, bottomRightCell);
    }

    /// <summary>
    /// Offsets are added to the cell's zero-based sheet indices.
    /// </summary>
    static ICell getOffsetOf(ICell cell, int rows, int columns) {
      return cell.Worksheet.GetCell(cell.RowIndex + rows, cell.ColumnIndex + columns);
    }

    [NoValueAccess]
    public static object Row([AcceptsFirstRangeCell] ICell cell) {
      // Converts the zero-based row index to the one-based row number.
      return cell.RowIndex + 1;
    }

    [NoValueAccess]
    public static object Rows(IRange array) {
      return array.RowSpan;
    }

    public static object Rtd() {
      throw new NotImplementedException();
    }

    public static IArray Transpose(IRange range) {
      return new TransposedArray(range);
    }

    /// <summary>
    /// Wraps the source range and swaps indices on each read instead of building a new array.
    /// </summary>
    class TransposedArray : IArray {
      IRange Range;

      public TransposedArray(IRange range) {
        Range = range;
      }

      public IEnumerator<object> GetEnumerator() {
        foreach (var o in (IEnumerable<object>)Range) {
          yield return o;
        }
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
      }

      public object this[int row, int column] {
        get {
          if (row < 0 || column < 0)
            return Errors.NaError;
          // Bounds are checked against the swapped spans, so a 2x3 source gives a 3x2 view, and
          // any index outside it yields #N/A.
          if (row >= Range.ColumnSpan || column >= Range.RowSpan)
            return Errors.NaError;
          // Returns the source cell object at the swapped position.
          return Range[column, row];
        }
      }

      public int RowCount {
        get { return Range.ColumnSpan; }
      }

      public int ColumnCount {
        get { return Range.RowSpan; }
      }
    }

    public static object VLookup([AccessCellValue(AcceptNull = true)] IComparable lookup_value, IRange table_array, [AllowDoubleToIntegerConversion] int col_index_num, [Optional(true)] bool range_lookup) {
      if (lookup_value == null)
        return Errors.NaError;
      if (col_index_num < 1)
        return Errors.ValueError;
      if (col_index_num > table_array.ColumnSpan)
        return Errors.RefError;

      // Same scan as HLookup but over the first column: minimumValue starts as NaN, meaning no
      // candidate yet, and an exact match of the same runtime type ends the scan.
      IComparable minimumValue = Double.NaN, comparableLookupValue;
      int minimumRow = -1;
      var headerRange = table_array.GetColumnRange(0);
      foreach (var cell in headerRange.GetNonEmptyCells()) {
        if (cell.Value == null || cell.Value.GetType() != lookup_value.GetType() || !(cell.Value is IComparable))
          continue;

        comparableLookupValue = (IComparable)cell.Value;
        if (comparableLookupValue.CompareTo(lookup_value) == 0) {
          minimumRow = cell.RowIndex;
          break;
        }
        if (!range_lookup)
          continue;

        if (!(minimumValue is double) || !Double.IsNaN((double)minimumValue)) {
          if (comparableLookupValue.CompareTo(lookup_value) < 0 && minimumValue.CompareTo(comparableLookupValue) < 0) {
            minimumValue = comparableLookupValue;
            minimumRow = cell.RowIndex;
          }
        } else {
          minimumValue = comparableLookupValue;
          if (minimumValue.CompareTo(lookup_value) < 0)
            minimumRow = cell.RowIndex;
        }
      }

      // cell.RowIndex is a sheet row, so the table's RowIndex is subtracted; when no row qualifies
      // the result is #VALUE!.
      if (minimumRow >= 0)
        return table_array[minimumRow - table_array.RowIndex, col_index_num - 1].Value;
      return Errors.ValueError;
    }
  }
}
