/*
 * Reduces values that formulas receive to the plain forms they compute with: small numeric types
 * become double, Missing becomes 0, a range or array yields a single value, and a NaN double
 * becomes NumError.
 */
using System;

namespace Office.Spreadsheet {
  internal static class CellHelper {
    public static object NormalizedValue(object value) {
      if (value is Int32) {
        return Convert.ToDouble((Int32)value);
      }

      if (value is System.Reflection.Missing) {
        return 0d;
      }

      if (value is Int16) {
        return Convert.ToDouble((Int16)value);
      }

      if (value is Single) {
        return Convert.ToDouble((Single)value);
      }

      if (value is SingleCellRange) {
        return ((SingleCellRange)value).Cell.Value;
      }

      if (value is Range) {
        Range range = (Range)value;
        // Only a one-cell range collapses to its value; any other Surface gives ValueError.
        if (range.Surface == 1) {
          return range.FirstCell.Value;
        }

        return Errors.ValueError;
      }

      // Arrays of any size yield their top-left element, unlike ranges.
      if (value is IArray) {
        IArray array = (IArray)value;
        return array[0, 0];
      }

      if (value is Double && Double.IsNaN((Double)value)) {
        return Errors.NumError;
      }

      return value;
    }

    internal static bool IsDoubleValue(object value) {
      // Accepts exactly the types DoubleValue converts, so a true result means DoubleValue will
      // not throw; short is not accepted.
      return value is double || value is float || value is decimal || value is int;
    }

    internal static double DoubleValue(object value) {
      switch (value) {
        case double d:
          return d;
        case float f:
          return Convert.ToDouble(f);
        case decimal d:
          return Convert.ToDouble(d);
        case int i:
          return Convert.ToDouble(i);
        default:
          throw new InvalidOperationException();
      }
    }
  }
}
