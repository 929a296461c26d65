/*
 * Defines the CSV option enums and the abstract base that every table exporter derives from. A
 * subclass implements Save, reading the table through Rows and Columns. Callers invoke SaveSafly,
 * which runs Save and reports failures to the trace service instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Components.TableView.Model;
using Services.Logger;
using Services.Trace;

namespace TableExport
{
    public enum CSVSeparator
    {
        Comma,
        Tab
    }

    public enum CSVEncoding
    {
        UTF8,
        UTF16
    }

    public abstract class Exporter
    {
        private readonly IReadOnlyTable _table;
        public string Title { get; set; }

        /// <summary>
        /// Count() enumerates all rows on every access.
        /// </summary>
        public int Total
        {
            get { return Rows.Count(); }
        }

        protected abstract void Save(string path);

        protected Exporter(IReadOnlyTable table)
        {
            _table = table;
        }

        /// <summary>
        /// No exception escapes, so the caller cannot tell from this method whether the export
        /// succeeded.
        /// </summary>
        public void SaveSafly(string path)
        {
            try
            {
                Save(path);
            }
            catch (IOException e)
            {
                // IO failures are traced only. Any other exception is also passed to
                // ServiceLog.Error.
                TraceService.Trace(TraceLevel.Error, "An IO exception occured while trying to export to {0}: {1}", path, e.Message);
            }
            catch (System.Exception e)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to export to {0}: {1}", path, e.Message);
                ServiceLog.Error(e);
            }
        }

        protected IEnumerable<Row> Rows
        {
            get { return _table.Rows; }
        }

        protected IEnumerable<Column> Columns
        {
            get { return _table.Columns; }
        }
    }
}
