/*
 * Exports to Excel: once the user picks a path, it fetches the current table and title through the
 * delegate given at construction and hands them to the Excel export.
 */
using Common.Resources;

namespace WPFComponents.CommandStrip.Attachers.Export
{
    internal class ExportToExcelCommand : ExportToBase
    {
        private readonly GetExportTableDelegate _getExportTableDelegate;
        public ExportToExcelCommand(GetExportTableDelegate getExportTableDelegate)
        {
            _getExportTableDelegate = getExportTableDelegate;
        }

        protected override void Export(string path)
        {
            ExportData data = _getExportTableDelegate();
            ExportHandler.ExportToExcel(data.Table, path, data.Title);
        }
        protected override string Filter 
        { 
            get 
            {
                // Unlike the CSV, HTML and XML commands, this filter comes from localized
                // resources.
                return ResourceService.GetString("PresentationCommandStripAttachersExportExportToExcelCommandExcelFileFilter"); 
            } 
        }
    }
}
