/*
 * A constant DateTime value in a formula, kept together with the text it was parsed from.
 */
using System;
using Office.Spreadsheet.Data;

namespace Office.Spreadsheet.Expressions
{
    class TimeConstantExpression : TypedConstantExpression<DateTime>
    {
        public TimeConstantExpression(string originalString, DateTime value)
            : base(originalString, value)
        {
        }
    }
}
