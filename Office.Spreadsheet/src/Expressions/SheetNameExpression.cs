/*
 * Represents a bare sheet name as an expression that is not yet qualified, storing the name given
 * at construction and exposing it read-only as SheetName.
 */
using System;

using Office.Spreadsheet.Parsing;
using Office.Spreadsheet.Data;

namespace Office.Spreadsheet.Expressions
{
    internal class SheetNameExpression : NotQualifiedExpression
    {
        private readonly string _sheetName;

        public SheetNameExpression(string sheetName)
        {
            _sheetName = sheetName;
        }

        public string SheetName
        {
            get { return _sheetName; }
        }

        public override Expression QualifiedExpression(RangeFactory factory)
        {
            throw new NotImplementedException();
        }
    }
}
