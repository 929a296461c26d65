/*
 * Writes a table as an HTML page with an XmlWriter. A heading shows the title and row count,
 * followed by a bordered table with a header row and one body row per table row.
 */
using System.Xml;
using Components.TableView.Model;

namespace TableExport
{
    public class HtmlTableExporter : Exporter
    {
        public HtmlTableExporter(IReadOnlyTable table)
            : base(table)
        {
        }

        protected override void Save(string path)
        {
            // CheckCharacters is off, so the writer does not reject characters that are invalid in
            // XML. Cell text is passed through ReplaceUnprintableCharacters before being written.
            var settings = new XmlWriterSettings { Indent = true, CheckCharacters = false };
            using (var writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("html");
                writer.WriteStartElement("body");

                // Write title with count
                writer.WriteStartElement("h1");
                // For example, a Title of Orders with 12 rows gives "Orders (12)". Total
                // enumerates the rows a separate time from WriteRows.
                writer.WriteString(string.Format("{0} ({1})", Title, Total));
                writer.WriteEndElement();

                // Write table
                writer.WriteStartElement("table");
                writer.WriteAttributeString("border", "1");
                writer.WriteAttributeString("cellpadding", "3");

                WriteColumns(writer);
                WriteRows(writer);

                // WriteEndDocument closes every element still open, here table, body and html.
                writer.WriteEndDocument();
            }
        }

        private void WriteRows(XmlWriter writer)
        {
            writer.WriteStartElement("tbody");
            foreach (var row in Rows)
            {
                WriteRow(writer, row);
            }
            writer.WriteEndElement();
        }

        private void WriteRow(XmlWriter writer, Row row)
        {
            writer.WriteStartElement("tr");
            foreach (var cell in row.Cells)
            {
                writer.WriteStartElement("td");
                var val = cell.Text;
                if (!string.IsNullOrEmpty(val))
                {
                    // Only non-empty text is cleaned and written. WriteString escapes markup
                    // characters in it.
                    val = Utils.Data.TextOperations.ReplaceUnprintableCharacters(val);
                    writer.WriteString(val);
                }
                else
                    writer.WriteRaw("&nbsp;");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void WriteColumns(XmlWriter writer)
        {
            writer.WriteStartElement("thead");
            writer.WriteStartElement("tr");
            foreach (var column in Columns)
            {
                writer.WriteStartElement("th");
                // Header cells carry nowrap so titles are not broken across lines.
                writer.WriteAttributeString("nowrap", "nowrap");
                writer.WriteString(column.Title);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
