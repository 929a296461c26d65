/*
 * Three frequency choices whose numeric values are 1, 2 and 4.
 */
namespace Office.Spreadsheet.AnalysisToolPak
{
    public enum Frequency
    {
        Annual = 1,
        SemiAnnual = 2,
        Quarterly = 4
    }
}
