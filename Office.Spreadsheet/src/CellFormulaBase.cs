/*
 * Turns the text of a validation condition into a formula, trying in order a number, a
 * double-quoted string literal, and finally an expression parsed in the context of the cell.
 */
using System;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Parsing;
using Office.Core;

namespace Office.Spreadsheet
{
    /// <summary>
    /// データの入力規則条件
    /// </summary>
    internal class CellFormulaBase
    {
        public static CellFormulaBase Parse(string formula, Cell cell)
        {
            double d;
            if (double.TryParse(formula, out d))
                return new DoubleFormula(d);

            // A lone quote character fails the length test and goes on to the expression parser;
            // "abc" in quotes yields abc.
            if (formula.Length > 1 && formula.StartsWith("\"") & formula.EndsWith("\"")) // 引用符だった場合
            {
                return new StringFormula(formula.Substring(1, formula.Length - 2));
            }

            ExpressionParser parser = new ExpressionParser(cell.Worksheet, cell, false, CellReferenceMode.Dynamic);
            Expression cbe = parser.Expression(formula);
            return new ExpressionFormula(cbe);
        }
    }
}
