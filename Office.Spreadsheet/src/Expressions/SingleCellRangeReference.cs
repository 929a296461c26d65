/*
 * Adapts one cell reference into a range reference whose top-left and bottom-right corners are the
 * same cell. The worksheet and label come from the wrapped reference. GetRange builds a new range
 * on every call, and offsetting or transposing wraps the moved cell reference in a new instance.
 */
using System;

namespace Office.Spreadsheet.Expressions
{
  internal class SingleCellRangeReference : CellsRangeReference
  {
    readonly CellReference _cellReference;

    public SingleCellRangeReference(CellReference cellReference)
    {
      _cellReference = cellReference;
    }

    public override CellReference TopLeft
    {
      get { return _cellReference; }
    }

    public override CellReference BottomRight
    {
      get { return _cellReference; }
    }

    protected override Range CreateRange()
    {
      // Using the cell's address as both corners gives a one-by-one range.
      return Range.Create(Worksheet, new RangeAddress(_cellReference.Address, _cellReference.Address));
    }

    public override Worksheet Worksheet
    {
      get { return _cellReference.Worksheet; }
    }

    public override string Label
    {
      get { return _cellReference.Label; }
    }

    protected override Range GetRange()
    {
      return CreateRange();
    }

    public override RangeReference Offset(CellRelativeAddress address)
    {
      return new SingleCellRangeReference(_cellReference.Offset(address));
    }

    internal override RangeReference Transposed(Cell target)
    {
      return new SingleCellRangeReference(_cellReference.Transposed(target));
    }
  }
}
