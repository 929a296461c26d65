/*
 * Models a contiguous run of worksheet rows inside a parent group, listing its rows and measuring
 * their combined height.
 */
using System;
using System.Collections.Generic;

namespace Office.Spreadsheet.Internals
{
	public class RowGroup : ChildGroup
	{
		internal RowGroup(Group parent, Row first, Row last) : base(parent, first, last) { }

		protected override void NotifyTotalChanged() {
			NotifyPropertyChanged("TotalHeight");
		}

		internal override IEnumerable<Dimension> GetDimensions(bool includeNext) {
			for (int i = First.Index; i <= Last.Index; i++) {
				yield return First.Worksheet.Rows[i];
			}
			// When asked, it also yields the row just after Last.
			if (includeNext) { yield return Next; }
		}

		public Row Next { get { return Last.Worksheet.Rows[Last.Index + 1]; } }

		/// <summary>
		/// This spans from the top of First to the bottom of Next, so Next's height counts: offsets
		/// 0 and 60 with a Next height of 20 give 80.
		/// </summary>
		public double TotalHeight { get { return Next.Offset - First.Offset + Next.ActualHeight; } }

		protected override Dimension GetDimension(int i) {
			return First.Worksheet.Rows[i];
		}
	}
}
