/*
 * Conditional formatting rule that carries one differential style record and applies it to or
 * removes it from cells. On read, an optional dxfId is resolved to a shared record through the
 * context's resolver. On write, the record is looked up in the write table and stored as dxfId.
 * Subclasses add their own fields through ReadInner2 and WriteInner2, which run after the style.
 */
namespace Office.Spreadsheet
{
	using Core.Serialization;

	public abstract class StandardConditionalFormattingRule : ConditionalFormattingRule
	{
		protected StandardConditionalFormattingRule()
		{
			DifferentialStyleRecord = new DifferentialStyleRecord();
		}

		internal DifferentialStyleRecord DifferentialStyleRecord
		{
			get;
			set;
		}

		internal sealed override void ReadInner(ReadContext context)
		{
			var dxfId = context.GetOptionalInteger("dxfId");
			// Without a dxfId, the empty record created by the constructor is kept.
			if (dxfId.HasValue)
			{
				/* Ignored */
				context.GetData<Workbook>();
				var resolver = context.GetData<DifferentialStyleRecordResolver>();
				DifferentialStyleRecord = resolver[dxfId.Value];
			}

			ReadInner2(context);
		}

		protected virtual void ReadInner2(ReadContext context)
		{
		}

		internal sealed override void WriteInner(WriteContext c)
		{
			var dxfWriter = c.GetData<WriteObjectTable<DifferentialStyleRecord>>();
			var dxfId = dxfWriter[DifferentialStyleRecord];
			c.SetOptionalInteger("dxfId", dxfId);

			WriteInner2(c);
		}

		internal virtual void WriteInner2(WriteContext context)
		{
		}

		internal override ConditionalFormattingRule Clone()
		{
			// MemberwiseClone would share the style record, so the record is cloned to keep edits
			// to the copy away from the original.
			var clone = (StandardConditionalFormattingRule)MemberwiseClone();
			clone.DifferentialStyleRecord = DifferentialStyleRecord.Clone();
			return clone;
		}

		protected bool ApplyStyle(Cell cell, bool applies)
		{
			if (applies)
			{
				cell.DifferentialStyleRecord = DifferentialStyleRecord;
				return true;
			}

			// Clears the style only if it is this rule's record, so a style set by another rule
			// stays on the cell.
			if (cell.DifferentialStyleRecord == DifferentialStyleRecord)
				cell.DifferentialStyleRecord = null;
			return false;
		}

		/// <summary>
		/// Writes into the rule's record, which every cell that the rule has styled also
		/// references.
		/// </summary>
		public Fill Background
		{
			get { return DifferentialStyleRecord.Background; }
			set
			{
				DifferentialStyleRecord.Background = value;
				NotifyPropertyChanged("Background");
			}
		}

		public Internals.Font Font
		{
			get { return DifferentialStyleRecord.Font; }
			set
			{
				DifferentialStyleRecord.Font = value;
				NotifyPropertyChanged("Font");
			}
		}

		protected void ApplyStyle(Cell cell)
		{
			cell.DifferentialStyleRecord = DifferentialStyleRecord;
		}

		internal void ForgetStyle(Cell cell)
		{
			cell.DifferentialStyleRecord = null;
		}
	}
}
