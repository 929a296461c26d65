/*
 * Holds several range references as one list reference. Its label is the members' labels joined
 * with ',' inside parentheses, its range is a composite of the members' simple ranges, and an
 * offset shifts every member. Combine and Create build a list from two references and store the
 * members of any list argument rather than the list itself. Create unwraps nested lists at any
 * depth, while Combine unwraps only one level.
 */
using System.Collections.Generic;
using System.Linq;

namespace Office.Spreadsheet.Expressions {
    [System.Obsolete]
    internal class RangeListReference : RangeReference {
        /// <summary>
        /// The public constructor stores the caller's list itself, so later changes the caller
        /// makes to that list show through here; the private constructor copies into a new list.
        /// </summary>
        private readonly List<RangeReference> References;
        private readonly char separator = ',';

        public RangeListReference(List<RangeReference> refs) {
            References = refs;
        }

        private RangeListReference(IEnumerable<RangeReference> refs) {
            References = new List<RangeReference>(refs);
        }

        public static RangeListReference Combine(RangeReference r1, RangeReference r2) {
            return new RangeListReference(GetReferencesOf(r1).Concat(GetReferencesOf(r2)));
        }


        private static IEnumerable<RangeReference> GetReferencesOf(RangeReference rangeReference) {
            if (rangeReference is RangeListReference) {
                var c = (RangeListReference) rangeReference;
                foreach (var i in c.References) {
                    yield return i;
                }
            }
            else {
                yield return rangeReference;
            }
        }

        public override Worksheet Worksheet {
            // This takes the first member's worksheet, so the list needs at least one reference or
            // the List indexer throws.
            get { return References[0].Worksheet; }
        }

        public override string FullLabel {
            get { return "(" + References.Concat(rr => rr.FullLabel, separator) + ")"; }
        }

        /// <summary>
        /// Members whose Range is null are dropped; a non-null Range that is not a SimpleRange
        /// fails the cast.
        /// </summary>
        protected override Range GetRange() {
            return new CompositeRange(new List<SimpleRange>(
                                                             References.Select(rr => ((SimpleRange) rr.Range)).Where(
                                                                 rr => !(rr == null))));
        }

        public override string Label {
            get { return "(" + References.Concat(rr => rr.Label, separator) + ")"; }
        }

        /// <summary>
        /// Each member is shifted by the same address, and the Select result goes to the private
        /// constructor, which copies it.
        /// </summary>
        public override RangeReference Offset(CellRelativeAddress address) {
            return new RangeListReference(References.Select(rr => rr.Offset(address)));
        }

        internal override RangeReference Transposed(Cell target) {
            throw new System.NotImplementedException();
        }

        public static RangeListReference Create(RangeReference reference, CellReference cellReference) {
            return Create(reference, new SingleCellRangeReference(cellReference));
        }

        /// <summary>
        /// For Create(list[A, list[B, C]], D) the stored list is A, B, C, D, whereas Combine on the
        /// same arguments keeps the inner list: A, list[B, C], D.
        /// </summary>
        public static RangeListReference Create(RangeReference first, RangeReference second) {
            var refs = new List<RangeReference>();
            refs.AddRange(getFlatReferences(first));
            refs.AddRange(getFlatReferences(second));
            return new RangeListReference(refs);
        }


        private static IEnumerable<RangeReference> getFlatReferences(RangeReference rr) {
            if (rr is RangeListReference) {
                foreach (var i in ((RangeListReference) rr).References.SelectMany(i => getFlatReferences(i))) {
                    yield return i;
                }
            }
            else {
                yield return rr;
            }
        }
    }
}
