/*
 * Range kind that can be projected onto another worksheet with an offset.
 */
namespace Office.Spreadsheet
{
    public abstract class SimpleRange : Range
    {
        internal abstract SimpleRange ProjectedSimple(Worksheet worksheet, CellRelativeAddress range);
    }
}
