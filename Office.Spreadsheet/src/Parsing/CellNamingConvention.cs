/*
 * Abstract contract for one style of cell reference text: parsing addresses, column names and
 * range tokens, and printing tokens, columns and rows back. The two column helpers here build on
 * the abstract TryParseColumn that each style supplies.
 */
using System;
using System.Collections.Generic;
using Office.Core;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Parsing
{
    abstract class CellNamingConvention
    {
        public abstract bool TryParse(string s, out CellAddress result);
        public abstract bool TryParseColumn(string s, out int columnIndex, out int length);
        /// <summary>
        /// Success means the column letters span all of s, whatever the inner call returned; "AB"
        /// passes and "AB3" fails.
        /// </summary>
        public bool TryParseColumn(string s, out int columnIndex)
        {
            int length = 0;
            this.TryParseColumn(s, out columnIndex, out length);
            if (length != s.Length)
                return false;
            return true;
        }
        /// <summary>
        /// Throwing form of the column parse; any failure becomes an ArgumentException.
        /// </summary>
        protected int ParseColumn(string name)
        {
            int index;
            int length;
            if (!this.TryParseColumn(name, out index, out length))
                throw new ArgumentException();
            return index;
        }
        public abstract bool RowBeforeColumn { get; }
        internal abstract List<ReferenceToken> ParseRangeReference(ExpressionParser parser);
        internal abstract CellReferenceToken ParseCellReference(string text);
        public abstract string GetText(CellReferenceToken token);
        public abstract string GetColumnName(int index, bool locked);
        public abstract string GetRowName(int index, bool locked);
    }
}
