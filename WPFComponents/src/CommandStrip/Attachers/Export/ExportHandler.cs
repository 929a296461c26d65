/*
 * Runs a table export in one of four formats: each public method wraps the table in the matching
 * exporter, takes a localized progress text and hands both to ExportTo. ExportTo stops with a
 * modal message when there is nothing to export. Otherwise it sets the title, starts a progress
 * monitor and saves on a background thread, whose completion callback closes the monitor.
 */
using Services.Messages;
using WPFComponents.Core;
using WPFComponents.Services.ProgressDialog;
using Components.TableView.Model;
using TableExport;
using Common.Resources;

namespace WPFComponents.CommandStrip.Attachers.Export
{
    internal static class ExportHandler
    {
        public static void ExportToExcel(IReadOnlyTable table, string path, string title)
        {
            var exporter = new ExcelTableExporter(table);

            string info = ResourceService.GetString("ClientDataDisplayTableDataDisplayExportingToExcel");

            ExportTo(exporter, path, title, info);
        }

        public static void ExportToCSV(IReadOnlyTable table, string path, string title)
        {
            var exporter = new CsvTableExporter(table);

            string info = ResourceService.GetString("ClientDataDisplayTableDataDisplayExportingToCSV");

            ExportTo(exporter, path, title, info);
        }

        public static void ExportToHtml(IReadOnlyTable table, string path, string title)
        {
            var exporter = new HtmlTableExporter(table);

            string info = ResourceService.GetString("ClientDataDisplayTableDataDisplayExportingToHTML");

            ExportTo(exporter, path, title, info);
        }

        public static void ExportToXml(IReadOnlyTable table, string path, string title)
        {
            var exporter = new XmlTableExporter(table);

            string info = ResourceService.GetString("ClientDataDisplayTableDataDisplayExportingToXML");

            ExportTo(exporter, path, title, info);
        }

        private static void ExportTo(Exporter e, string path, string title, string info)
        {
            // With zero rows the user sees the no-rows message, and neither a file nor a progress
            // monitor is created.
            if (e.Total == 0)
            {
                MessageService.ShowModal(ResourceService.GetString("ClientDataDisplayTableDataDisplayNoChosenTableRowsText"), ResourceService.GetString("ClientDataDisplayTableDataDisplayNoChosenTableRowsTitle"));
                return;
            }

            e.Title = title;

            IProgressMonitor progressMonitor = ProgressDialogService.CreateProgressMonitor(info, false);
            
            progressMonitor.BeginTask(info, 0, false);
            
            var saveDelegate = new System.Action<string>(e.SaveSafly);
            
            // BeginInvoke returns at once, so the caller finishes before the file is written.
            // Exceptions from saving arise on the worker thread, not in the caller.
            saveDelegate.BeginInvoke(path, OnExportEnd, progressMonitor);
        }

        private static void OnExportEnd(System.IAsyncResult result)
        {
            // The monitor arrives as the async state passed to BeginInvoke, and this callback runs
            // on the worker thread.
            var progressMonitor = (IProgressMonitor)result.AsyncState;
            progressMonitor.Done();
        }
    }
}
