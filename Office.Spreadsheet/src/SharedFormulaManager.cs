/*
 * Gives each shared expression an index in the order it is added. Call Contains before Add,
 * because adding a duplicate key makes Dictionary.Add throw.
 */
using System.Collections.Generic;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet {
	internal class SharedFormulaManager {

		private readonly Dictionary<SharedExpression, int> _table = new System.Collections.Generic.Dictionary<SharedExpression, int>();


		public int Add (SharedExpression sharedExpression) {
			// The index equals the count before insertion, so indexes run 0, 1, 2 in the order
			// entries are added.
			var sharedIndex = _table.Count;
			_table.Add (sharedExpression, sharedIndex);
			return sharedIndex;
		}


		public int Get (SharedExpression sharedExpression) {
			// An expression that was never added throws KeyNotFoundException.
			return _table [sharedExpression];
		}



		public bool Contains (SharedExpression sharedExpression) {
			return _table.ContainsKey (sharedExpression);
		}
	}
}
