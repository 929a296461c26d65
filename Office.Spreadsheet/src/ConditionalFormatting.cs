/*
 * Binds an ordered set of conditional formatting rules to a worksheet range, read from and written
 * to a conditionalFormatting element. Apply first prepares each rule for the range. It then links
 * every non-empty cell in the range to this formatting and runs the rules on it, stopping early
 * when a rule applies and has StopIfTrue. UnApply resets those cells. Assigning the range
 * reference moves the CellAdded and CellMoved handlers to the new worksheet, so added or moved
 * cells gain or lose this formatting.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Office.Spreadsheet.Expressions;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Represents a collection area of conditional formatting on a worksheet
	/// </summary>
	public class ConditionalFormatting : IOfficeXmlSerializable
	{
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using(ReadContext c = context.Read("conditionalFormatting"))
			{
				this.Pivot = c.GetOptionalBoolean("pivot", false);
				String sqref = c.GetOptionalString("sqref");
								
                // Rules are read in document order while the reader sits on cfRule elements,
                // before the optional extLst.
                while(c.ReaderLocalName == "cfRule")
                {
                    Rules.Add(ConditionalFormattingRule.ReadRule(c));
                }

				Extension = c.ReadOptionalElement<ExtensionElement>("extLst");

				if(sqref != null)
				{
					var ws = c.GetData<Worksheet>();
					// The range is resolved against the worksheet carried by the read context.
					// Assigning Reference also hooks that worksheet's events.
					Reference = ws.GetRangeReference(sqref);
				}
				else
				{
					// Without a sqref the element has no range, so it is discarded by throwing
					// IgnoreElementException.
					throw new IgnoreElementException();
				}

				
			}
		}
		
		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using(WriteContext c = context.Write("conditionalFormatting"))
			{
				// Stores this instance in the write context under its own type while its rules are
				// written.
				c.SetData(typeof(ConditionalFormatting), this);

				c.SetOptionalBoolean("pivot", this._pivot, false);

				if(this.Range != null)
				{
					String sqref = Reference.Label;
					c.SetOptionalString("sqref", sqref);
				}
				
                foreach (ConditionalFormattingRule rule in this.Rules)
                {
                    c.WriteElement(rule);
                }
				c.WriteOptionalElement(Extension);
			}
		}
		
		public ExtensionElement Extension { get; set; }

		readonly ObservableCollection<ConditionalFormattingRule> _rules = new ObservableCollection<ConditionalFormattingRule>();

        public ObservableCollection<ConditionalFormattingRule> Rules
        {
            get { return this._rules; }
        }

		internal void Apply()
		{
			foreach(ConditionalFormattingRule rule in Rules)
			{
				rule.ApplyRange(Reference.Range);
			}

			bool apply;
			foreach(Cell cell in Reference.Range.GetNonEmptyCells())
			{
				// The cell is linked to this formatting before any rule runs, whether or not a
				// rule then applies.
				cell.ConditionalFormatting = this;
				foreach(ConditionalFormattingRule rule in Rules)
				{
					apply = rule.Apply(cell);
					// For example, with rules A, B and C where A applies and has StopIfTrue, B and
					// C are not tried on that cell.
					if(apply && rule.StopIfTrue)
					{
						break;
					}
				}
			}
		}

		internal void UnApply()
		{
			foreach(Cell cell in Reference.Range.GetNonEmptyCells())
			{
				cell.ResetConditionalFormatting(this);
			}
		}

		private bool _pivot;

		private RangeReference _reference;

		public bool Pivot
		{
			get { return _pivot; }
			set { _pivot = value; }
		}

		public Range Range
		{
			get { return this.Reference.Range; }
			set { this.Reference = value.ToReference(); }
		}

		private void hookEvents()
		{
			if(Reference != null)
			{
				Reference.Worksheet.CellAdded += worksheetCellAdded;
				Reference.Worksheet.CellMoved += worksheetCellMoved;
			}
		}

		void worksheetCellMoved(object sender, CellMovedArgs e)
		{
			Range r = Range;
			bool oldIsInRange = r.Contains(e.Origin);
			bool newIsInRange = r.Contains(e.Cell);

			// Nothing changes when the cell stays inside the range or stays outside it.
			if(oldIsInRange == newIsInRange) return;

			if(oldIsInRange)
			{
				// e.Cell is the cell in its new place; it has left the range, so this formatting
				// is reset on it.
				e.Cell.ResetConditionalFormatting(this);
			}

			if(newIsInRange)
			{
				e.Cell.ConditionalFormatting = this;
			}
		}

		private void unhookEvents()
		{
			if(Reference != null)
			{
				Reference.Worksheet.CellAdded -= worksheetCellAdded;
				Reference.Worksheet.CellMoved -= worksheetCellMoved;
			}
		}

		void worksheetCellAdded(object sender, CellEventArgs e)
		{
			if(!this.Range.Contains(e.Cell)) return;

			// A cell added inside the range reruns Apply over the whole range, not only on the new
			// cell.
			Apply();
		}

		RangeReference Reference
		{
			get { return this._reference; }
			set
			{
				// Handlers are removed from the old reference's worksheet before the swap and
				// added for the new one, so reassigning leaves no handlers on the old worksheet
				// and adds no duplicates.
				unhookEvents();
				this._reference = value;
				hookEvents();
			}
		}
		
	}

}
