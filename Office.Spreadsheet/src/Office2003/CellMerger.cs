/*
 * Collects range addresses and later merges each one on a given worksheet, in the order added; the
 * list is not cleared afterwards.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.Office2003 {
    internal class CellMerger {
        private readonly List<RangeAddress> toMerge = new List<RangeAddress>();

        public void Add(RangeAddress a) {
            toMerge.Add(a);
        }

        public void MergeWorksheet(Worksheet ws) {
            foreach (var a in toMerge) {
                ws.MergeRange(CellsRange.Create(ws, a));
            }
        }
    }
}
