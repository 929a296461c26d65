/*
 * Collects conditional formatting rules in a list and exposes one differential style record taken
 * from them.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet
{
	internal class ConditionalFormattingDifferentialData
	{
		public DifferentialStyleRecord Record;

		public ConditionalFormattingDifferentialData()
		{
		}

		List <StandardConditionalFormattingRule> rules = new List <StandardConditionalFormattingRule>();

		public void
		Add(StandardConditionalFormattingRule rule)
		{
			rules.Add(rule);
			// Each Add overwrites Record, so it reflects only the most recently added rule.
			Record = rule.DifferentialStyleRecord;
		}
	};
};
