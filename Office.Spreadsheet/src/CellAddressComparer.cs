/*
 * Compares cell addresses by row and column and hashes them so addresses can be dictionary keys
 * without depending on the type's own equality.
 */
using System.Collections.Generic;



namespace Office.Spreadsheet {
	internal class CellAddressComparer : IEqualityComparer<CellAddress> {
		public bool Equals (CellAddress x, CellAddress y) {
			return x.Row == y.Row && x.Column == y.Column;
		}


		/// <summary>
		/// Addition binds tighter than the shift, so the hash is ((Column + 1) &lt;&lt; 16) + Row;
		/// for example, column 2, row 5 gives 196613.
		/// </summary>
		public int GetHashCode (CellAddress obj) => (obj.Column + 1 << 16) + obj.Row;


		public static int GetHashCodeOf (CellAddress obj) => (obj.Column + 1 << 16) + obj.Row;
	} // class CellAddressComparer
} // Office.Spreadsheet
