/*
 * Exports to CSV: once the user picks a path, it fetches the current table and title through the
 * constructor's delegate and hands them to the CSV export. Its dialog filter is a fixed,
 * unlocalized string.
 */
using Common.Resources;

namespace WPFComponents.CommandStrip.Attachers.Export
{
    internal class ExportToCsvCommand : ExportToBase
    {
        private readonly GetExportTableDelegate _getExportTableDelegate;
        public ExportToCsvCommand(GetExportTableDelegate getExportTableDelegate)
        {
            _getExportTableDelegate = getExportTableDelegate;
        }

        protected override void Export(string path)
        {
            ExportData data = _getExportTableDelegate();
            ExportHandler.ExportToCSV(data.Table, path, data.Title);
        }
        protected override string Filter { get { return "CSV file (*.csv)|*.csv"; } }
    }
}
