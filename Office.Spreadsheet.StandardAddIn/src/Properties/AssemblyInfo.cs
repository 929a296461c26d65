using System.Runtime.CompilerServices;

// The analysis add-in uses the statistics helpers of this add-in (Statistician.ErrorFunction).
[assembly: InternalsVisibleTo("Office.Spreadsheet.AnalysisToolPak")]
