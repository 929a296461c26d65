/*
 * Pairs two range callbacks in an immutable struct: one that acts on a single Range and one, a
 * BinaryAction, that takes two Ranges. A default-constructed value holds null for both.
 */
using System;

namespace Office.Spreadsheet
{
    internal struct TableFunction
    {
        private readonly Action<Range> _clearFunction;
        private readonly BinaryAction<Range, Range> _copyFunction;

        public Action<Range> ClearFunction
        {
            get
            {
                return _clearFunction;
            }
        }

        public BinaryAction<Range, Range> CopyFunction
        {
            get
            {
                return _copyFunction;
            }
        }

        public TableFunction(Action<Range> clearFunction, BinaryAction<Range, Range> copyFunction)
        {
            _clearFunction = clearFunction;
            _copyFunction = copyFunction;
        }
    }
}
