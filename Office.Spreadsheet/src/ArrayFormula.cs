using System;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents a region of cells, within which, the same formula exists.
    /// </summary>
    class ArrayFormula
    {
        private readonly Expression _expression;
        private readonly Range _range;

        /// <summary>
        /// Both values are stored as given, without checks, and cannot be replaced after
        /// construction.
        /// </summary>
        public ArrayFormula(Expression expression, Range target)
        {
            _expression = expression;
            _range = target;
        }
        public Expression Expression
        {
            get
            {
                return _expression;
            }
        }
        public Range Range
        {
            get { return _range; }
        }
    }
}
