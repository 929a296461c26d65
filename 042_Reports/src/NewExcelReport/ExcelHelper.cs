using Aspose.Cells;
using Data.Fields;
using Data.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.ModelPresenter.Social;
using Reports.NewExcelReport.Infra;
using Utils;
using WPFComponents.Utilities;

namespace Reports.NewExcelReport
{
    internal static class ExcelHelper
    {
        /// <summary>
        /// Multiple notes in one cell are joined with a line of asterisks on its own line.
        /// </summary>
        public static MultiFieldCellValue GetNotesValue(IMultiField notes)
        {
            return new MultiFieldCellValue(notes, "\n" + "* * * *" + "\n");
        }
    }
}
