/*
 * Add-in function class, tagged with AddInFunctions, that declares no functions.
 */
namespace Office.Spreadsheet.AnalysisToolPak
{
    [Office.Spreadsheet.Extensibility.AddInFunctions()]
    class TextFunctions
    {
    }
}
