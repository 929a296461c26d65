/*
 * Evaluation context for a formula in one cell: the target cell supplies the worksheet, and the
 * base class derives the workbook from that sheet. Offsets accumulate, since CreateOffseted builds
 * a new context for the same target whose offset is the current one plus the given one.
 */
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    internal class CellEvaluationContext : WorksheetLevelEvaluationContext
    {
        private readonly Cell _target;
        private readonly CellRelativeAddress _offset;

        public CellEvaluationContext(Cell target)
        {
            _target = target;
        }
        private CellEvaluationContext(Cell target, CellRelativeAddress offset) : this(target)
        {
            _offset = offset;
        }
        public override Cell Target
        {
            get { return _target; }

        }

        public override CellRelativeAddress Offset
        {
            get { return _offset; }
        }
        public override Worksheet Worksheet
        {
            get { return this.Target.Worksheet; }
        }

        public bool IsArray { get; set; }

        internal override EvaluationContext CreateOffseted(CellRelativeAddress cellRelativeAddress)
        {
            // IsArray is copied by hand because neither constructor sets it.
            return new CellEvaluationContext(Target, Offset + cellRelativeAddress) { IsArray = IsArray };
        }
    }
}
