using System;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Sort orders for cells. Ascending puts numbers and dates first, then text (case-insensitive),
	/// then booleans, then errors; empty cells come last in both directions.
	/// </summary>
	internal static class CellComparator
	{
		private const int blankRank = 4;

		public static int CompareCellsUp(Cell c1, Cell c2)
		{
			return compare(getValue(c1), getValue(c2), false);
		}

		public static int CompareCellsDown(Cell c1, Cell c2)
		{
			return compare(getValue(c1), getValue(c2), true);
		}

		/// <summary>
		/// Compares the cells pairwise in ascending order; the first pair that differs decides.
		/// </summary>
		public static int ComparePartialRowRangesUp(PartialRowOrColumnRange r1, PartialRowOrColumnRange r2)
		{
			int count = Math.Min(r1.Cells.Count, r2.Cells.Count);
			for (int i = 0; i < count; i++)
			{
				int result = CompareCellsUp(r1.Cells[i], r2.Cells[i]);
				if (result != 0)
					return result;
			}
			return r1.Cells.Count.CompareTo(r2.Cells.Count);
		}

		private static object getValue(Cell cell)
		{
			object value = cell == null ? null : cell.Value;
			if (value is string && ((string)value).Length == 0)
				return null;
			if (value is DateTime)
				return ((DateTime)value).ToOADate();
			if (value is int)
				return (double)(int)value;
			return value;
		}

		private static int rank(object value)
		{
			if (value == null)
				return blankRank;
			if (value is double)
				return 0;
			if (value is string)
				return 1;
			if (value is bool)
				return 2;
			return 3;
		}

		private static int compare(object v1, object v2, bool descending)
		{
			int r1 = rank(v1);
			int r2 = rank(v2);
			// Blanks stay at the end whichever the direction.
			if (r1 == blankRank || r2 == blankRank)
				return r1.CompareTo(r2);
			int result;
			if (r1 != r2)
				result = r1.CompareTo(r2);
			else if (v1 is double)
				result = ((double)v1).CompareTo((double)v2);
			else if (v1 is string)
				result = string.Compare((string)v1, (string)v2, StringComparison.CurrentCultureIgnoreCase);
			else if (v1 is bool)
				result = ((bool)v1).CompareTo((bool)v2);
			else
				result = 0;
			return descending ? -result : result;
		}
	}
}
