/*
 * Adds an extension that wraps a multi-field in a MultiFieldCellValue, passing a line of four
 * spaced asterisks between two newlines as its second argument.
 */
using Aspose.Cells;
using Data.Fields;
using Data.Models;
using WPFComponents.ModelPresenter;
using Reports.NewExcelReport.Infra;
using Utils;

namespace Reports.NewExcelReport
{
    internal static class ExcelHelper
    {
        public static MultiFieldCellValue GetNotesValue(this IMultiField notes)
        {
            return new MultiFieldCellValue(notes, "\n" + "* * * *" + "\n");
        }
    }
}
