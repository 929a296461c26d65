/*
 * A range reference that covers several worksheets using one shared range description. Its range
 * is a CompositeRange built by projecting that description onto each sheet. Its label is the sheet
 * names joined by colons, then "!", then the shared label.
 */
using System.Collections.Generic;
using System.Linq;

namespace Office.Spreadsheet.Expressions
{
    internal class MultiWorksheetRangeReference : RangeReference
    {
        private readonly List<Worksheet> _worksheets;
        private readonly RangeReferenceInfo _info;

        public MultiWorksheetRangeReference(List<Worksheet> worksheets, RangeReferenceInfo info)
        {
            _worksheets = worksheets;
            _info = info;
        }

        /// <summary>
        /// No single sheet stands for this reference, so asking for one throws
        /// NotSupportedException.
        /// </summary>
        public override Worksheet Worksheet
        {
            get { throw new System.NotSupportedException(); }
        }

        protected override Range GetRange()
        {
            return
                new CompositeRange(
                    _worksheets.Select(ws => (SimpleRange)(object)_info.Project(ws).Range));
        }

        public override string Label
        {
            get { return _worksheets.Concat(ww => ww.SafeName, ":") + "!" + _info.Label; }
        }

        public override RangeReference Offset(CellRelativeAddress address)
        {
            return new MultiWorksheetRangeReference(_worksheets, _info);
        }

        internal override RangeReference Transposed(Cell target)
        {
            throw new System.NotImplementedException();
        }
    }
}
