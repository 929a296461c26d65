/*
 * Writes a table as a CSV file: a header line of column titles, then one line per row. The
 * separator and encoding come from CSVExportConfiguration. Every field is quoted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Components.TableView.Model;
using Services.Configuration;
using Utils.Data;

namespace TableExport
{
    public class CsvTableExporter : Exporter
    {
        private readonly Encoding _encoding;
        private readonly string _separator;

        public CsvTableExporter(IReadOnlyTable table)
            : base(table)
        {
            // The settings are read once here, so a configuration change after construction does
            // not affect this exporter.
            var section = ConfigurationService.GetSection<CSVExportConfiguration>();
            // Only UTF8 maps to UTF-8; any other value falls back to Encoding.Unicode (UTF-16).
            _encoding = section.ExportEncoding == CSVEncoding.UTF8 ? Encoding.UTF8 : Encoding.Unicode;
            _separator = section.Separator == CSVSeparator.Comma ? "," : "\t";
        }

        protected override void Save(string path)
        {
            // The false argument overwrites any existing file instead of appending to it.
            using (var writer = new StreamWriter(path, false, _encoding))
            {
                WriteColumns(writer);
                foreach (var row in Rows)
                {
                    WriteRow(writer, row);
                }
            }
        }

        private void WriteRow(StreamWriter w, Row row)
        {
            w.WriteLine(GetCells(row.Cells.Select(c => TextOperations.ReplaceUnprintableCharacters(c.Text))));
        }

        private void WriteColumns(StreamWriter w)
        {
            w.WriteLine(GetCells(Columns.Select(c => c.Title)));
        }

        private string GetCells(IEnumerable<string> items)
        {
            // Each field is wrapped in quotes and its inner quotes are doubled, e.g. say "hi"
            // becomes "say ""hi""", so separators and quotes inside text stay within the field.
            var formattedItems = items
                .Select(item => string.Format("\"{0}\"", item.Replace("\"", "\"\"")))
                .ToArray();
            return string.Join(_separator, formattedItems);
        }
    }
}
