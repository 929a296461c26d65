/*
 * Reference to the same cells or ranges repeated on several worksheets. Its text is the sheet
 * prefix, an exclamation mark and the tokens joined by colons under the first sheet's naming
 * convention. It reports no sub-expressions. Its precedents are each token projected onto each
 * worksheet and shifted by the context offset, grouped by sheet.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Parsing
{
  internal class MultiSheetRangeReferenceExpression : MultiSheetExpression
  {
    readonly List<ReferenceToken> _tokens;

    public MultiSheetRangeReferenceExpression(List<Worksheet> worksheets, List<ReferenceToken> tokens)
      : base(worksheets)
    { _tokens = tokens; }

    public override IEnumerable<Expression> GetSubExpressions()
    {
      yield break;
    }

    public override string GetText(TextContext context)
    {
      // Indexing element 0 requires the sheet list to be non-empty.
      var convention = _worksheets[0].Workbook.NamingConvention;
      return WorksheetsText + "!" + _tokens.Concat(tt => tt.GetText(convention), ":");
    }

    internal override Expression Transposed(Cell target)
    {
      throw new NotImplementedException();
    }

    public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
    {
      foreach (Worksheet worksheet in _worksheets)
      {
        foreach (ReferenceToken token in _tokens)
        {
          // Any token that is not a cell token is cast to a range token; a token of another type
          // makes that cast throw.
          if ((token as CellReferenceToken) != null) 
          {
            CellReferenceToken ct = ((CellReferenceToken)token);
            yield return ct.Project(worksheet).Offset(context.Offset).Cell;
          }
          else
          {
            RangeReferenceToken rt = ((RangeReferenceToken)token);
            yield return new RangeNode(rt.Project(worksheet).Offset(context.Offset).Range); 
          }
        }
      }
    }

    protected internal override ICellEnumerator GetCellsValue(EvaluationContext context)
    {
      throw new NotImplementedException();
    }

    public override Expression Offset(CellRelativeAddress a)
    {
      throw new NotImplementedException();
    }
  }
}
