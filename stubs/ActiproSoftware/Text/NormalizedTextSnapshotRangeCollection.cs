// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// Ranges of one snapshot in order, with overlapping and touching ranges merged.
    /// </summary>
    public class NormalizedTextSnapshotRangeCollection : ReadOnlyCollection<TextSnapshotRange>
    {
        public NormalizedTextSnapshotRangeCollection(IEnumerable<TextSnapshotRange> snapshotRanges)
            : base(Normalize(snapshotRanges))
        {
        }

        private static IList<TextSnapshotRange> Normalize(IEnumerable<TextSnapshotRange> snapshotRanges)
        {
            var result = new List<TextSnapshotRange>();
            foreach (var range in snapshotRanges.OrderBy(r => r.StartOffset))
            {
                int last = result.Count - 1;
                if (last >= 0 && range.StartOffset <= result[last].EndOffset)
                {
                    if (range.EndOffset > result[last].EndOffset)
                        result[last] = new TextSnapshotRange(range.Snapshot, new TextRange(result[last].StartOffset, range.EndOffset));
                }
                else
                {
                    result.Add(range);
                }
            }
            return result;
        }
    }
}
