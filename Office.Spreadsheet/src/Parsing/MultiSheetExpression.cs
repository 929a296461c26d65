/*
 * Base for expressions that span several worksheets. It renders the sheet prefix: fewer than three
 * sheets are joined with colons, while three or more show only the first and last sheet, as in
 * Sheet1:Sheet4 for four sheets.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Parsing
{
  internal abstract class MultiSheetExpression : CellEnumeratorExpression
  {
    protected readonly List<Worksheet> _worksheets;

    protected MultiSheetExpression(List<Worksheet> worksheets)
    {
      _worksheets = worksheets;
    }

    public override Worksheet Worksheet
    {
      get { throw new NotImplementedException(); }
    }

    protected string WorksheetsText
    {
      get { return _worksheets.Count < 3 ? _worksheets.Concat(ww => ww.SafeName, ":") : _worksheets[0].SafeName + ":" + _worksheets[_worksheets.Count - 1].SafeName; }
    }
  }
}
