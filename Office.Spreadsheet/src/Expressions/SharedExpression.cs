/*
 * Records a formula shared by a block of cells: the block's address plus its top-left cell's
 * expression.
 */
namespace Office.Spreadsheet.Expressions {
  internal class SharedExpression {
    private RangeAddress _address;
    private Expression _topLeftExpression;

    public SharedExpression(RangeAddress r, Expression topLeftExpression) {
      Address = r;
      _topLeftExpression = topLeftExpression;
    }

    public RangeAddress Address {
      get { return _address; }
      private set { _address = value; }
    }

    public Expression TopLeftExpression {
      get { return _topLeftExpression; }
    }

    /// <summary>
    /// Shifts the block and its top-left expression by the same offset so they stay in step.
    /// </summary>
    internal void Offset(CellRelativeAddress cellRelativeAddress) {
      _address = Address + cellRelativeAddress;
      _topLeftExpression = TopLeftExpression.Offset(cellRelativeAddress);
    }
  }
}
