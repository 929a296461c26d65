/*
 * Holds the reference tokens of a range written without a sheet, plus their source text. Once a
 * range factory is supplied, it turns them into one cell-enumerating expression.
 */
using System.Collections.Generic;
using System.Linq;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
  internal class UnqualifiedRangeReferenceExpression : UnqualifiedCellsAccessExpression
  {
    readonly List<ReferenceToken> _tokens;
    public readonly string OriginalText;

    public UnqualifiedRangeReferenceExpression(IEnumerable<ReferenceToken> tokens, string originalText)
    {
      _tokens = new List<ReferenceToken>(tokens);
      OriginalText = originalText;
    }

    List<ReferenceToken> Tokens { get { return _tokens; } }

    public override CellEnumeratorExpression RangeQualifiedExpression(Parsing.RangeFactory factory)
    {
      // A lone cell token goes straight to the factory's cell expression instead of building a
      // bounding range.
      if (Tokens.Count == 1)
      {
        ReferenceToken singleToken = Tokens[0];
        CellReferenceToken singleCell = singleToken as CellReferenceToken;
        if (singleCell != null)
          return (CellEnumeratorExpression)factory.GetCellReferenceExpression(singleCell);
      }

      var expressions = Tokens.Select(token => factory.GetAnyReferenceExpression(token));

      // Folds the token expressions from left to right into bounding ranges, simplifying at each
      // step: tokens A, B, C give Bounding(Bounding(A, B), C). With no tokens, the result stays
      // null.
      CellEnumeratorExpression result = null;
      foreach (var expr in expressions)
      {
        result = result == null ? expr : new BoundingRangeExpression(result, expr).Simplified;
      }
      return result;
    }
  }
}
