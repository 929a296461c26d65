using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A rectangle of cells that is not made of whole rows or columns: one cell, or a block of
	/// them.
	/// </summary>
	public abstract class CellsRange : SimpleRange
	{
		public abstract Cell TopRight { get; }

		public abstract Cell BottomLeft { get; }

		public abstract Cell BottomRight { get; }

		internal abstract IEnumerable<Cell> GetLeftCells();

		internal abstract IEnumerable<Cell> GetRightCells();

		internal abstract IEnumerable<Cell> GetTopCells();

		internal abstract IEnumerable<Cell> GetBottomCells();

		/// <summary>
		/// The range at the given address, grown to take in the merged cells it touches.
		/// </summary>
		internal static CellsRange Create(Worksheet worksheet, RangeAddress address)
		{
			return Create(worksheet, address, true);
		}

		/// <summary>
		/// One address gives a single-cell range, any other a block; adjust grows a block to take
		/// in the merged cells it touches.
		/// </summary>
		internal static CellsRange Create(Worksheet worksheet, RangeAddress address, bool adjust)
		{
			if (address.Surface == 1)
				return new SingleCellRange(worksheet, address.TopLeft);
			return new MultiCellsRange(worksheet, address, adjust);
		}

		internal override IEnumerable<SimpleRange> GetSimpleRanges()
		{
			yield return this;
		}

		public override bool IsFullRow
		{
			get { return false; }
		}

		public override bool IsFullColumn
		{
			get { return false; }
		}

		/// <summary>
		/// True for one cell, merged or not.
		/// </summary>
		internal override bool IsSingleCell
		{
			get { return TopLeft == BottomRight; }
		}

		/// <summary>
		/// Ranges on different worksheets never intersect, even if their addresses overlap.
		/// </summary>
		internal bool Intersects(CellsRange other)
		{
			if (Worksheet != other.Worksheet)
				return false;
			return Address.Intersects(other.Address);
		}

		/// <summary>
		/// Another range on the same sheet lies wholly inside this one.
		/// </summary>
		internal override bool Contains(Range range)
		{
			if (range is CompositeRange)
				return ContainsCompositeRange(range);
			if (range.Worksheet != Worksheet)
				return false;
			return Address.Contains(range.Address.TopLeft) && Address.Contains(range.Address.BottomRight);
		}

		/// <summary>
		/// This range is emptied first, then every cell with content in the sources is copied
		/// to the same place relative to this range's top-left cell.
		/// </summary>
		internal override void CopyFromImp(CellAddress sourceTopLeft, IEnumerable<SimpleRange> sources, PasteInfo pasteInfo)
		{
			RangeFunction functions = pasteInfo.Functions;
			foreach (Cell cell in GetNonEmptyCells().ToList())
				functions.ClearCell(cell);
			CellRelativeAddress diff = Address.TopLeft - sourceTopLeft;
			foreach (SimpleRange source in sources)
			{
				foreach (Cell cell in source.GetNonEmptyCells().ToList())
					functions.CopyFunction(cell, Worksheet[cell.Address + diff], pasteInfo);
			}
		}

		/// <summary>
		/// One paragraph per row, its cells' formatted values joined by the separator.
		/// </summary>
		internal override FlowDocument ToFlowDocument(string columnSeparator)
		{
			FlowDocument document = new FlowDocument();
			for (int row = 0; row < RowSpan; row++)
			{
				Paragraph paragraph = new Paragraph();
				for (int column = 0; column < ColumnSpan; column++)
				{
					if (column > 0)
						paragraph.Inlines.Add(new Run(columnSeparator));
					paragraph.Inlines.Add(this[row, column].ToRun());
				}
				document.Blocks.Add(paragraph);
			}
			return document;
		}
	}
}
