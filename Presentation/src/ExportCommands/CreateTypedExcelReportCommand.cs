/*
 * Supplies the Excel-specific values to the base typed-report command: a file-dialog filter that
 * allows only .xlsx files, and the fixed type name "newexcelreport".
 */
using System.Windows;

using Common.Resources;
using Logic.Services;
using Logic.Services.Project;
using Presentation.Events;

namespace Presentation.ExportCommands
{
    public class CreateTypedExcelReportCommand : CreateTypedReportCommand
    {
        protected override string Filter
        {
            get
            {
                return "Excel file (*.xlsx)|*.xlsx";
            }
        }
        protected override string TypeName
        {
            get
            {
                return "newexcelreport";
            }
        }
    }
}
