/*
 * Five date basis choices, numbered 0 to 4 in declaration order.
 */
namespace Office.Spreadsheet.AnalysisToolPak
{
    public enum DateBasisType
    {
        Nasd30360,
        ActualActual,
        Actual360,
        Actual365,
        European360
    }
}
