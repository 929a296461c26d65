/*
 * A column reference anchored to one Column and optionally locked. An unlocked reference shifts by
 * the column part of an offset, both when it is offset and when it is evaluated; a locked one
 * stays put. Its text is the column label, with "$" in front when locked.
 */
using System;

namespace Office.Spreadsheet.Expressions {
	internal class AnchoredColumnReference : ColumnReference {
		private readonly Column _anchor;
		private readonly bool _isLocked;

		#region Constructors

		public AnchoredColumnReference(Column column, bool isLocked) {
			_anchor = column;
			_isLocked = isLocked;
		}

		#endregion

		internal override DimensionReference<Row, Column> SwapDimension()
		{
			// Uses the row whose index equals the anchor column's index, keeping the lock flag;
			// for example, column index 3 gives Rows[3].
			return new AnchoredRowReference(Worksheet.Rows[this.Anchor.Index], IsLocked);
		}

		#region Methods

		/// <summary>
		/// The context is ignored; the text is always Label.
		/// </summary>
		internal override string GetText(TextContext context) {
			return Label;
		}

		#endregion

		#region Properties

		public override Column Anchor {
			get {return _anchor;}
		}

		public override Worksheet Worksheet {
			get { return _anchor.Worksheet;}
		}

		public bool IsLocked {
			get {return _isLocked;}
		}

		#endregion

		internal override ColumnReference Offset(CellRelativeAddress address)
		{
			// Example: unlocked, anchor index 2, offset column 3 gives Columns[5]; a zero offset
			// returns this instance rather than a copy.
			if (IsLocked || address.Column == 0) {
				return this;
			}

			return new AnchoredColumnReference(Worksheet.Columns[Anchor.Index + address.Column], IsLocked);
		}

		internal override Column GetColumn(EvaluationContext context)
		{
			if (IsLocked || context.Offset.Column == 0) {
				return this.Anchor;
			}

			return this.Worksheet.Columns[this.Anchor.Index + context.Offset.Column];
		}
		
		public override string Label {
			get {
				string result = "";

				if (IsLocked) {
					result = "$";
				}

				result += Anchor.Label;
				return result;
			}
		}
	}
}
