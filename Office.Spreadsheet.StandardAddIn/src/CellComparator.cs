/*
 * Orders two spreadsheet values, returning negative, zero or positive. Each call first normalizes
 * its operands by recursing: cells are unwrapped to their values, ints become doubles, and a null
 * becomes 0.0 beside a number or date, otherwise an empty string. Dates become 1904-origin serial
 * doubles. After that, numbers sort before strings, strings before booleans, and booleans before
 * any other type. Two values of unlisted types compare equal.
 */
namespace Office.Spreadsheet.StandardAddIn {
    using Office.Spreadsheet.Extensibility;
    using System;

    internal static class CellComparator {
        public static int CompareValues(object v1, object v2) {
            if (v1 is ICell)
                return CompareValues(((ICell)v1).Value, v2);
            if (v2 is ICell)
                return CompareValues(v1, ((ICell)v2).Value);
            if (v1 is int)
                return CompareValues((double)(int)v1, v2);
            if (v2 is int)
                return CompareValues(v1, (double)(int)v2);
            if (v1 == null) {
                if (v2 is double || v2 is DateTime)
                    return CompareValues((double)0, v2);
                // Null beside a string, a bool, another null or an unlisted type compares as the
                // empty string, so null against null gives 0 and null against "a" is negative.
                v1 = "";
            }
            if (v2 == null) {
                if (v1 is double || v1 is DateTime)
                    return CompareValues(v1, (double)0);
                v2 = "";
            }
            if (v1 is DateTime)
                v1 = DateTimeConverter.DateTimeToDouble((DateTime)v1, DateTimeOrigin.Origin1904);
            if (v2 is DateTime)
                v2 = DateTimeConverter.DateTimeToDouble((DateTime)v2, DateTimeOrigin.Origin1904);
            if (v1 is double) {
                if (v2 is double)
                    return ((double)v1).CompareTo((double)v2);
                else
                    return -1;
            }
            if (v2 is double)
                return 1;
            if (v1 is string) {
                // Ignores case under the current culture, so "abc" and "ABC" compare as 0.
                if (v2 is string)
                    return string.Compare((string)v1, (string)v2, true);
                else
                    return -1;
            }
            if (v2 is string)
                return 1;
            if (v1 is bool) {
                if (v2 is bool)
                    return ((bool)v1).CompareTo((bool)v2);
                else
                    return -1;
            }
            if (v2 is bool)
                return 1;
            return 0;
        }
    }
}
