/*
 * Supplies row-major enumeration for two-dimensional arrays, whose subclasses define only the
 * indexer and the row and column counts. For a 2×3 array the order is [0,0], [0,1], [0,2], [1,0],
 * [1,1], [1,2].
 */
using System.Collections;
using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
    abstract class ExpressionArrayBase : IArray
    {
        #region IEnumerable<object> Members

        public IEnumerator<object> GetEnumerator()
        {
            // The counts are read again on every loop check, and an array with zero rows or
            // columns yields nothing.
            for (int row = 0; row < RowCount; row++)
            {
                for (int column = 0; column < ColumnCount; column++)
                {
                    yield return this[row, column];
                }
            }

        }

        #endregion

        #region IArray Members

        public abstract object this[int row, int column] { get; }

        public abstract int RowCount { get; }

        public abstract int ColumnCount { get; }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
