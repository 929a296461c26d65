/*
 * Typed constant node holding a date-time literal and its source text.
 */
using System;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions {
  internal class DateTimeConstantExpression : TypedConstantExpression<DateTime> {
    public DateTimeConstantExpression(string originalString, DateTime value)
      : base(originalString, value) {
    }
  }
}
