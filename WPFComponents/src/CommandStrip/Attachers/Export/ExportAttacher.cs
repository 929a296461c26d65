/*
 * Adds Excel, CSV, HTML and XML export buttons to a tool strip for a virtual list view. All four
 * commands share one exporter and call its GetExportData only when run, so each export reflects
 * the list's columns and items at that moment, not at attach time. The tool strip is told to
 * update whenever the list's item count changes.
 */
using System.Linq;
using Common.Resources;
using WPFComponents.Core;
using System.Windows.Forms;
using Components.TableView.Model;
using Components.VirtualListView;
using TableExport;

namespace WPFComponents.CommandStrip.Attachers.Export
{
    internal static class ExportAttacher
    {
        public static void Attach(VirtualListViewControl control, ToolStripBase toolStrip, string title)
        {
            // One exporter captures the control and title, and every command below reads its data
            // through it.
            var exporter = new VirtualListViewExporter(control, title);

            // Each command pairs a localized caption and an icon with the export command it runs.
            var commandExportToExcel = new ToolStripCommand(
                ResourceService.GetString(
                    "GlobalExportToExcel"),
                    Properties.Resources.ExportExcel,
                null, //item status evaluator
                new ExportToExcelCommand(exporter.GetExportData)
                );

            var commandExportToCsv = new ToolStripCommand(
                ResourceService.GetString(
                    "GlobalExportToCSV"),
                    Properties.Resources.ExportCSV,
                null, //item status evaluator
                new ExportToCsvCommand(exporter.GetExportData)
                );

            var commandExportToHtml = new ToolStripCommand(
                ResourceService.GetString(
                    "GlobalExportToHTML"),
                    Properties.Resources.ExportHTML,
                null, //item status evaluator
                new ExportToHtmlCommand(exporter.GetExportData)
                );

            var commandExportToXml = new ToolStripCommand(
                ResourceService.GetString(
                    "GlobalExportToXML"),
                    Properties.Resources.ExportXML,
                null, //item status evaluator
                new ExportToXmlCommand(exporter.GetExportData)
                );

            toolStrip.Items.AddRange(new ToolStripItem[] {
                commandExportToExcel,
                commandExportToCsv,
                commandExportToHtml,
                commandExportToXml
            });
            // The handler is never removed, and each Attach call on the same control subscribes
            // another one.
            control.ItemCountChanged += (o, e) => toolStrip.UpdateAll();
        }

        private class VirtualListViewExporter
        {
            private readonly VirtualListViewControl _control;
            private readonly string _title;

            public VirtualListViewExporter(VirtualListViewControl control, string title)
            {
                _control = control;
                _title = title;
            }

            public ExportToBase.ExportData GetExportData()
            {
                // Column header texts become table columns in the order of the Columns collection.
                var columns = _control.Columns.Cast<ColumnHeader>().Select(column => new Column(column.Text));
                var table = new Table(columns);

                // Each item the control enumerates becomes a row with one cell per sub-item text.
                // Cells are not padded or trimmed to the column count.
                foreach (ListViewItem item in _control)
                {
                    var tableRow = new Row(item.SubItems.Cast<ListViewItem.ListViewSubItem>()
                    .Select(subItem => new Cell
                    {
                        Text = subItem.Text
                    }));

                    table.Rows.Add(tableRow);
                }

                return new ExportToBase.ExportData
                {
                    Table = table,
                    Title = _title
                };
            }
        }
    }
}
