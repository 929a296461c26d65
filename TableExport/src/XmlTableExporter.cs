/*
 * Writes a table as XML. A root table element carries an optional title and the row count. A
 * columns element lists each column's title and value type. A rows element holds one row element
 * per table row, with cell text inside CDATA sections.
 */
using System;
using System.Xml;
using Components.TableView.Model;
using Utils.Data;

namespace TableExport
{
    public class XmlTableExporter : Exporter
    {
        public XmlTableExporter(IReadOnlyTable table)
            : base(table)
        {
        }

        protected override void Save(string path)
        {
            var settings = new XmlWriterSettings { Indent = true, CheckCharacters = false };
            using (var writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("table");
                // The title attribute is omitted when Title is null or empty. The rows attribute
                // is always written.
                if (!string.IsNullOrEmpty(Title))
                {
                    writer.WriteAttributeString("title", Title);
                }
                writer.WriteAttributeString("rows", Total.ToString());

                WriteColumns(writer);
                WriteRows(writer);

                writer.WriteEndElement();
            }
        }

        private void WriteRows(XmlWriter writer)
        {
            writer.WriteStartElement("rows");
            foreach (var row in Rows)
            {
                WriteRow(writer, row);
            }
            writer.WriteEndElement();
        }

        private void WriteRow(XmlWriter writer, Row row)
        {
            writer.WriteStartElement("row");
            foreach (var cell in row.Cells)
            {
                writer.WriteStartElement("cell");
                var val = cell.Text;
                if (!string.IsNullOrEmpty(val))
                {
                    val = TextOperations.ReplaceUnprintableCharacters(val);
                    // CDATA keeps markup characters unescaped. XmlWriter.WriteCData throws if the
                    // text contains "]]>", and that exception ends up in SaveSafly's handler.
                    writer.WriteCData(val);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void WriteColumns(XmlWriter writer)
        {
            writer.WriteStartElement("columns");
            foreach (var column in Columns)
            {
                writer.WriteStartElement("column");
                writer.WriteAttributeString("title", column.Title);
                // A column without a ValueType is written with the literal type "null".
                var type = column.ValueType == null ? "null" : column.ValueType.ToString();
                writer.WriteAttributeString("type", type);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
