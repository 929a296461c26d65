/*
 * Exports to XML: after a path is chosen, it fetches the current table and title through the
 * constructor's delegate and passes them to the XML export, limiting the dialog to .xml files.
 */
namespace WPFComponents.CommandStrip.Attachers.Export
{
    internal class ExportToXmlCommand : ExportToBase
    {
        private readonly GetExportTableDelegate _getExportTableDelegate;
        public ExportToXmlCommand(GetExportTableDelegate getExportTableDelegate)
        {
            _getExportTableDelegate = getExportTableDelegate;
        }

        protected override void Export(string path)
        {
            ExportData data = _getExportTableDelegate();
            ExportHandler.ExportToXml(data.Table, path, data.Title);
        }
        protected override string Filter { get { return "XML file (*.xml)|*.xml"; } }
    }
}
