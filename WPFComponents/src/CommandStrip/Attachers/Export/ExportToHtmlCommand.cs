/*
 * Exports to HTML: after a path is chosen, it fetches the current table and title through the
 * constructor's delegate and passes them to the HTML export, limiting the dialog to .html files.
 */
namespace WPFComponents.CommandStrip.Attachers.Export
{
    internal class ExportToHtmlCommand : ExportToBase
    {
        private readonly GetExportTableDelegate _getExportTableDelegate;
        public ExportToHtmlCommand(GetExportTableDelegate getExportTableDelegate)
        {
            _getExportTableDelegate = getExportTableDelegate;
        }

        protected override void Export(string path)
        {
            ExportData data = _getExportTableDelegate();
            ExportHandler.ExportToHtml(data.Table, path, data.Title);
        }

        protected override string Filter { get { return "HTML file (*.html)|*.html"; } }
    }
}
