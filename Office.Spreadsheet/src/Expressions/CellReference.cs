/*
 * Abstract reference to one cell, made of a row reference and a column reference whose order in
 * text follows the workbook's naming convention. Subclasses supply Row, Column, Cell, Offset and
 * ToggleLock. The base derives the address, the text and the cell resolved in an evaluation
 * context. All four bound properties equal the cell's own row or column index, so the reference
 * also works as a one-cell range item.
 */
using System;
using System.Linq;

namespace Office.Spreadsheet.Expressions
{
  internal abstract class CellReference : Reference, IRangeReferenceItem
  {
    internal abstract RowReference Row { get; }
    internal abstract ColumnReference Column { get; }

    public abstract Cell Cell { get; }

    public abstract CellReference Offset(CellRelativeAddress a);
    internal abstract CellReference ToggleLock();

    /// <summary>
    /// Returns the name if present, the label otherwise
    /// </summary>
    internal string NameOrlabel
    {
      get
      {
        // Takes the first defined name that matches this cell and falls back to Label when none
        // does.
        DefinedName name = Worksheet.Workbook.DefinedNames.FirstOrDefault(dd => dd.Matches(Cell));
        if (name != null)
          return name.Name; 
        else return Label;
      }
    }

    public CellAddress Address { get { return new CellAddress(Row.Anchor.Index, Column.Anchor.Index); } }

    public int MinRowIndex { get { return Cell.Row.Index; } }
    public int MaxRowIndex { get { return Cell.Row.Index; } }
    public int MinColumnIndex { get { return Cell.Column.Index; } }
    public int MaxColumnIndex { get { return Cell.Column.Index; } }

    [Obsolete]
    public string Label
    {
      get
      {
        if (Worksheet.Workbook.NamingConvention.RowBeforeColumn)
          return Row.Label + Column.Label;
        return Column.Label + Row.Label;
      }
    }

    IRangeReferenceItem IRangeReferenceItem.Offset(CellRelativeAddress address)
    {
      return Offset(address);
    }

    public string GetText(TextContext context)
    {
      if (Worksheet.Workbook.NamingConvention.RowBeforeColumn)
        return Row.GetText(context) + Column.GetText(context);
      return Column.GetText(context) + Row.GetText(context); 
    }

    public Cell GetCell(EvaluationContext context)
    {
      Row row = Row.GetRow(context);
      Column column = Column.GetColumn(context);
      return Worksheet[row.Index, column.Index];
    }

    public CellReference Transposed(Cell target)
    {
      Cell thisCell = GetCell(new CellEvaluationContext(target));
      // The reference is moved by the swapped distance minus the actual distance, which mirrors it
      // across the target's diagonal. For example, a cell 2 rows and 5 columns from the target is
      // shifted by 3 rows and -3 columns, and ends up 5 rows and 2 columns away.
      CellRelativeAddress diff = thisCell.Address - target.Address;
      CellRelativeAddress transposedDiff = new CellRelativeAddress(diff.Column, diff.Row);
      return Offset(transposedDiff - diff);
    }
  }
}
