namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A reference to a range of cells, built again from its parts each time its range is asked
	/// for, so it follows the rows and columns it is tied to.
	/// </summary>
	internal abstract class RangeReference : Reference
	{
		public Range Range
		{
			get { return GetRange(); }
		}

		protected abstract Range GetRange();

		public abstract string Label { get; }

		/// <summary>
		/// The label with the sheet name before it, such as Sheet1!A1:B2.
		/// </summary>
		public virtual string FullLabel
		{
			get { return Worksheet.SafeName + "!" + Label; }
		}

		public abstract RangeReference Offset(CellRelativeAddress address);

		internal abstract RangeReference Transposed(Cell target);
	}

	/// <summary>
	/// A rectangle of cells given by its top-left and bottom-right cell references.
	/// </summary>
	internal abstract class CellsRangeReference : RangeReference
	{
		public abstract CellReference TopLeft { get; }

		public abstract CellReference BottomRight { get; }

		protected abstract Range CreateRange();

		protected override Range GetRange()
		{
			return CreateRange();
		}
	}

	/// <summary>
	/// A range such as B2:D5.
	/// </summary>
	internal class MultiCellsRangeReference : CellsRangeReference
	{
		private readonly CellReference _topLeft;
		private readonly CellReference _bottomRight;

		public MultiCellsRangeReference(CellReference topLeft, CellReference bottomRight)
		{
			_topLeft = topLeft;
			_bottomRight = bottomRight;
		}

		public override CellReference TopLeft
		{
			get { return _topLeft; }
		}

		public override CellReference BottomRight
		{
			get { return _bottomRight; }
		}

		protected override Range CreateRange()
		{
			return Range.Create(Worksheet, new RangeAddress(_topLeft.Address, _bottomRight.Address));
		}

		public override Worksheet Worksheet
		{
			get { return _topLeft.Worksheet; }
		}

		public override string Label
		{
			get { return _topLeft.Label + ":" + _bottomRight.Label; }
		}

		public override RangeReference Offset(CellRelativeAddress address)
		{
			return new MultiCellsRangeReference(_topLeft.Offset(address), _bottomRight.Offset(address));
		}

		internal override RangeReference Transposed(Cell target)
		{
			return new MultiCellsRangeReference(_topLeft.Transposed(target), _bottomRight.Transposed(target));
		}
	}

	/// <summary>
	/// Whole rows, such as 3:5.
	/// </summary>
	internal class FullRowRangeReference : RangeReference, IRangeReferenceItem
	{
		private readonly AnchoredRowReference _first;
		private readonly AnchoredRowReference _last;

		public FullRowRangeReference(AnchoredRowReference first, AnchoredRowReference last)
		{
			_first = first;
			_last = last;
		}

		protected override Range GetRange()
		{
			return new FullRowRange(_first.Anchor, _last.Anchor);
		}

		public override Worksheet Worksheet
		{
			get { return _first.Worksheet; }
		}

		public override string Label
		{
			get { return _first.Label + ":" + _last.Label; }
		}

		public override RangeReference Offset(CellRelativeAddress address)
		{
			return new FullRowRangeReference((AnchoredRowReference)_first.Offset(address), (AnchoredRowReference)_last.Offset(address));
		}

		IRangeReferenceItem IRangeReferenceItem.Offset(CellRelativeAddress address)
		{
			return (IRangeReferenceItem)Offset(address);
		}

		/// <summary>
		/// Rows become the columns at the same indexes.
		/// </summary>
		internal override RangeReference Transposed(Cell target)
		{
			return new FullColumnRangeReference((AnchoredColumnReference)_first.SwapDimension(), (AnchoredColumnReference)_last.SwapDimension());
		}
	}

	/// <summary>
	/// Whole columns, such as B:D.
	/// </summary>
	internal class FullColumnRangeReference : RangeReference, IRangeReferenceItem
	{
		private readonly AnchoredColumnReference _first;
		private readonly AnchoredColumnReference _last;

		public FullColumnRangeReference(AnchoredColumnReference first, AnchoredColumnReference last)
		{
			_first = first;
			_last = last;
		}

		protected override Range GetRange()
		{
			return new FullColumnRange(_first.Anchor, _last.Anchor);
		}

		public override Worksheet Worksheet
		{
			get { return _first.Worksheet; }
		}

		public override string Label
		{
			get { return _first.Label + ":" + _last.Label; }
		}

		public override RangeReference Offset(CellRelativeAddress address)
		{
			return new FullColumnRangeReference((AnchoredColumnReference)_first.Offset(address), (AnchoredColumnReference)_last.Offset(address));
		}

		IRangeReferenceItem IRangeReferenceItem.Offset(CellRelativeAddress address)
		{
			return (IRangeReferenceItem)Offset(address);
		}

		/// <summary>
		/// Columns become the rows at the same indexes.
		/// </summary>
		internal override RangeReference Transposed(Cell target)
		{
			return new FullRowRangeReference((AnchoredRowReference)_first.SwapDimension(), (AnchoredRowReference)_last.SwapDimension());
		}
	}
}
