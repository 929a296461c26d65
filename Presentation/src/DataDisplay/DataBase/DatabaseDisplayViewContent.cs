/*
 * Shows the tables of a SQLite database file in a WpfDatabaseView grid and exports the rows ticked
 * in its isSelected column to a delimited text file. LoadDBFile must run first. It stores the
 * path, reads the names of the real tables into _tables and starts a background thread that fills
 * in each table's row count. It then binds the table list to the view and loads the first table.
 * Picking another table reloads the grid through the CurrentChanged handler, which reads the whole
 * table on its own connection. Export encoding and separator come from the CSV section read when
 * the instance is created, and Dispose signals the row-count thread to stop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using ActiproSoftware.Text.Utility;
using Common.Resources;
using Data.Store;
using Devart.Data.SQLite;
using Infrastructure.Interfaces.Data;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.Core.Commands;
using Presentation.Properties;
using Presentation.DataDisplay;
using Presentation.SqliteViewers;
using Presentation.Utilities;
using Services.Configuration;
using Services.Logger;
using Services.Trace;
using TableExport;
using Common.WCF.Interfaces;
using WPFComponents;
using WPFComponents.DatabaseView;
using WPFComponents.Utils;
using TraceLevel = Services.Trace.TraceLevel;

namespace Presentation.DataDisplay.DataBase
{
    class DatabaseDisplayViewContent : AbstractViewContent<DatabaseDisplayController>
    {
        #region Members
        /// <summary>
        /// The same resource text serves as the tab title and as the caption of export error
        /// message boxes.
        /// </summary>
        private readonly string TITLE = ResourceService.GetString("DatabaseDisplayViewContentDatabaseview");
        private WpfDatabaseView _view;
        private CollectionView _tablesView;
        /// <summary>
        /// Filled on the calling thread by FillTables and then walked by the row-count thread,
        /// which sets each TableInfo's Rows; it is also the source of the table list view.
        /// </summary>
        private List<TableInfo> _tables = new List<TableInfo>();
        private Thread _workerThread;
        /// <summary>
        /// Set only by Dispose; the row-count thread polls it after each table and stops once it is
        /// signalled.
        /// </summary>
        private ManualResetEvent _cancelThread = new ManualResetEvent(false);
        private string _dbFileName;
        private string _dbFilePath = string.Empty;
        /// <summary>
        /// Read once per instance; every export takes its encoding and separator from this section.
        /// </summary>
        private CSVExportConfiguration _csvConfig = ConfigurationService.GetSection<CSVExportConfiguration>();        
        #endregion //Members

        #region C'tor

        public DatabaseDisplayViewContent()
        {
            Title = TITLE;
            Icon = Resources.Document.ToImageSource();
            _view = new WpfDatabaseView();
            // Export depends on this column: rows are picked with isSelected=1, and the column is
            // left out of the written file.
            _view.AddIsSelectedColumn = true;
            // Export requests from the view are handled by ExportToExcel, which receives a table
            // and a target file path.
            _view.ExportToExcelAction = ExportToExcel;
            Content = _view;
        }

        #endregion //C'tor

        /// <summary>
        /// load the db file into the view
        /// </summary>
        public void LoadDBFile(string dbFilePath, string fileName)
        {
            // Null and empty paths both throw; fileName is kept only for the header line of
            // exported files.
            if (String.IsNullOrEmpty(dbFilePath))
            {
                throw new ArgumentNullException("dbFilePath");
            }
            _dbFileName = fileName;
            _dbFilePath = dbFilePath;            
            // FillTables runs before the default view is created, so the view starts with the full
            // list of names; row counts are set on the TableInfo objects by the worker thread,
            // possibly after this method returns.
            FillTables();
            _tablesView = (CollectionView)CollectionViewSource.GetDefaultView(_tables);
            _tablesView.CurrentChanged += _collectionView_CurrentChanged;           
            _view.Tables = _tablesView;
            // The default view already points at the first table, so CurrentChanged does not fire;
            // that table's rows are loaded into the grid directly.
            _tablesView.MoveCurrentToFirst();
            _collectionView_CurrentChanged(_tablesView, EventArgs.Empty);
        }
        
        /// <summary>
        /// returns the header for the excel file
        /// DB_file_name: (file name)
        /// DB_table_name: (table name)
        /// Total_rows: (number of rows)
        /// </summary>
        /// <param name="table"></param>
        /// <param name="rows"></param>
        /// <returns></returns>
        private string GetHeaderForExcel(DataTable table, int rows)
        {
            StringBuilder sb = new StringBuilder();
            var databaseFilenameFormat = ResourceService.GetString("DatabaseFileNameFormat");
            var tableNameFormat = ResourceService.GetString("DatabaseTableNameFormat");
            var totalRowsFormat = ResourceService.GetString("DatabaseTotalRowsFormat");

            // Each resource string is used as a format with its value in {0}; rows is the count
            // passed by the caller, which is the number of exported rows rather than the table's
            // total.
            sb.AppendLine(string.Format(databaseFilenameFormat, _dbFileName));
            sb.AppendLine(string.Format(tableNameFormat, table.TableName));
            sb.AppendLine(string.Format(totalRowsFormat, rows));
            // Captions go on one line, each followed by the separator, so the line ends with one:
            // columns id and name with a comma give "id,name,". The isSelected column is skipped
            // to match the data rows.
            foreach (DataColumn col in table.Columns)
            {
                if (col.Caption != "isSelected")
                {
                    sb.AppendFormat("{0}{1}", col.Caption, CurrentSeperator);
                }
            }
            // No line break follows the caption line; the caller's WriteLine ends it.
            return sb.ToString();
        }
     
        /// <summary>
        /// returns encoding based on configuration
        /// </summary>
        private Encoding CurrentEncoding
        {
            get
            {
                // Encoding.Unicode is UTF-16 little-endian; any other setting gives UTF-8.
                if (_csvConfig.ExportEncoding == CSVEncoding.Unicode)
                {
                    return Encoding.Unicode;
                }
                else
                {
                    return Encoding.UTF8;
                }
            }

        }

        /// <summary>
        /// returns separator based on configuration
        /// </summary>
        private string CurrentSeperator
        {
            get
            {
                // Only the Comma setting gives a comma; every other setting gives a tab.
                if (_csvConfig.Separator == CSVSeparator.Comma)
                {
                    return @",";
                }

                return "\t";
            }
        }
         
        /// <summary>
        /// write a selected tables to excel file
        /// </summary>
        /// <param name="table"></param>
        private void ExportToExcel(DataTable table, string filePath)
        {
            try
            {
                // AcceptChanges ends any row edit still open and commits all changes; ToTable then
                // copies the rows through the DefaultView, keeping its sort order and row filter.
                table.AcceptChanges();
                DataView tableView = table.DefaultView;
                DataTable dtView = tableView.ToTable();
                // Passing false for append replaces any existing file at filePath.
                using (var sw = new StreamWriter(filePath, false, CurrentEncoding))
                {
                    // Only ticked rows are written; if the table has no isSelected column, Select
                    // throws and the error reaches the message box below.
                    var selected = dtView.Select("isSelected=1");

                    sw.WriteLine(GetHeaderForExcel(dtView, selected.Length));
                    var hsColumnIndex = dtView.Columns["isSelected"].Ordinal;                    
                    foreach (DataRow row in selected)
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < dtView.Columns.Count; i++)
                        {
                            if (i != hsColumnIndex)
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(CurrentSeperator);
                                }

                                // if it's string write between double quotes
                                if (table.Columns[i].DataType == typeof(String))
                                {
                                    // Line breaks become spaces so each record stays on one line,
                                    // and inner quotes are doubled: He said "hi" is written as "He
                                    // said ""hi""".
                                    sb.AppendFormat("\"{0}\"",
                                        row[i].ToString().Replace("\r", " ").Replace("\n", " ").Replace("\"", "\"\""));
                                }
                                else
                                {
                                    // Other values are written in their default text form; a
                                    // DBNull value writes nothing.
                                    sb.Append(row[i]);
                                }
                            }
                        }
                        sw.WriteLine(sb.ToString());
                    }
                    sw.Flush();
                    sw.Close();                    
                }
            }
            catch (Exception ex)
            {
                // Any failure is traced and shown in a message box; nothing is rethrown.
                Trace.WriteLine(ex.ToString());
                System.Windows.MessageBox.Show(ex.Message, TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// load the content of the current table
        /// </summary>
        private void _collectionView_CurrentChanged(object sender, EventArgs e)
        {
            // The grid filter is cleared on every change, even when no table ends up being loaded.
            _view.ClearFilter();

            if (_tablesView.CurrentItem != null)
            {
                TableInfo table = _tablesView.CurrentItem as TableInfo;
                if (table != null)
                {
                    // load the table content
                    LoadTableContent(table.Name);
                }
            }
        }

        /// <summary>
        /// DataTable with the relevant columns of data schema
        /// </summary>
        /// <param name="schemaTable"></param>
        /// <returns></returns>
        private DataTable CreateDataTableFromSchema(DataTable schemaTable)
        {
            // Columns.Add with only a name creates a string column, so every value stored in this
            // table later is held as text. The schema's DataType is only traced, not used.
            DataTable dataTable = new DataTable();
            foreach (DataRow row in schemaTable.Rows)
            {
                Trace.WriteLine(row["DataType"].ToString().ToUpper());
                dataTable.Columns.Add(row["ColumnName"].ToString());
            }
            return dataTable;
        }

        /// <summary>
        /// quotes a table name for use in a query
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any quote inside it, so my"tab becomes
            // "my""tab". A null name is treated as empty.
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// read the content of the given table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable LoadReaderContent(string tableName)
        {
            DataTable dataTable = null;
            try
            {
                // Each call opens its own connection, so loading the grid does not share the
                // row-count thread's connection.
                using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0}", _dbFilePath)))
                {
                    conn.Open();
                    using (SQLiteCommand command =
                        new SQLiteCommand(string.Format("SELECT * FROM {0} ORDER BY ROWID ASC", QuoteIdentifier(tableName)), conn))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            // retrieve the scema table associated with current query
                            dataTable = CreateDataTableFromSchema(reader.GetSchemaTable());
                            dataTable.TableName = tableName;
                            while (reader.Read())
                            {
                                DataRow dr = dataTable.NewRow();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    var dataType = reader.GetDataTypeName(i);
                                    // Null fields are skipped and stay DBNull in the new row.
                                    if (!reader.IsDBNull(i))
                                    {
                                        // Since SQLite doesn't actually enforce the data type of representation
                                        // it is necessary to check here and convert if needed
                                        switch (dataType)
                                        {
                                            // The switch matches the exact declared type name: a
                                            // column declared INTEGER does not match "INT" and
                                            // falls to the default branch.
                                            case @"TIMESTAMP":
                                                dr[i] = reader.GetDouble(i);
                                                break;
                                            case @"INT":
                                                dr[i] = reader.GetInt64(i);
                                                break;
                                            // BLOB columns are read with GetString rather than as
                                            // bytes.
                                            case @"BLOB":
                                                dr[i] = reader.GetString(i);
                                                break;
                                            default:
                                                dr[i] = reader.GetValue(i);
                                                break;
                                        }
                                    }
                                }
                                dataTable.Rows.Add(dr);
                            }
                            reader.Close();
                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced. The caller gets null if the table was never created,
                // or the rows read so far if the failure came later.
                Trace.WriteLine(ex.ToString());
            }

            return dataTable;
        }

        /// <summary>
        /// If LoadReaderContent returned null, the loop throws and the catch logs it, so
        /// SetGridData is not called and the grid is not updated.
        /// </summary>
        private void LoadTableContent(string tableName)
        {
            try
            {
                DataTable table = LoadReaderContent(tableName);
                foreach (DataColumn c in table.Columns)
                {
                    c.ReadOnly = true;
                }
                // Every column becomes read-only except the first; a table with no columns makes
                // Columns[0] throw, and that is logged the same way.
                table.Columns[0].ReadOnly = false;
                _view.SetGridData(table);
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
        }

        /// <summary>
        /// get the tables( the actual tables, not the views)
        /// </summary>
        private void FillTables()
        {
            try
            {
                DataSet tablesNames = new DataSet();

                using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0}", _dbFilePath)))
                {
                    // type='table' leaves out views, indexes and triggers, and rootpage!=0 leaves
                    // out virtual tables, which have no b-tree of their own; names come back
                    // sorted.
                    using (SQLiteCommand command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' AND rootpage!=0 ORDER BY name ASC", conn))
                    {
                        // The adapter opens and closes the connection itself around Fill.
                        using (SQLiteDataAdapter adapter = new SQLiteDataAdapter())
                        {
                            adapter.SelectCommand = command;
                            adapter.Fill(tablesNames);
                        }
                    }
                }

                foreach (DataRow row in tablesNames.Tables[0].Rows)
                {
                    _tables.Add(new TableInfo(row[0].ToString()));
                }

                // LoadDBFile carries on without waiting for the counts, and IsBackground means
                // this thread does not keep the process alive.
                _workerThread = new Thread(FillTablesRowNumbers)
                {
                    Name = "TableRowsThread",
                    IsBackground = true
                };
                _workerThread.Start();
            }

            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
                // A failure before the thread starts leaves the list empty with no counting thread
                // running.
                _tables.Clear();
            }
        }

        private void FillTablesRowNumbers()
        {

            // Runs on the worker thread, with one connection shared by every count.
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0}", _dbFilePath)))
            {
                {
                    conn.Open();
                    foreach (TableInfo table in _tables)
                    {
                        try
                        {
                            // opens a command and read the tables content
                            SQLiteCommand command =
                                new SQLiteCommand(string.Format("SELECT COUNT(*) FROM {0}", QuoteIdentifier(table.Name)), conn);
                            // The scalar is unboxed as long. Any failure for one table, including
                            // a result of another type, is traced as a warning and leaves that
                            // table's Rows unchanged.
                            table.Rows = (long)command.ExecuteScalar();
                        }
                        catch (Exception e)
                        {
                            TraceService.Trace(TraceLevel.Warning, string.Format("Failed to get row count to table '{0}', Error:{1}", table.Name, e.Message));
                        }

                        // Checked after every table with a 1 ms wait; once Dispose has set the
                        // event the method returns, and the using block disposes the connection.
                        if (_cancelThread.WaitOne(1))
                        {
                            return;
                        }
                    }

                    conn.Close();
                }
            }

        }

        /// <summary>
        /// override the dispose to set the event for canceling the thread
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Set whether or not disposing is true, so the counting thread always sees the stop
            // signal.
            _cancelThread.Set();
            // _tablesView is null if LoadDBFile never ran, so there is no handler to remove.
            if (disposing && _tablesView != null)
            {
                _tablesView.CurrentChanged -= _collectionView_CurrentChanged;
            }
            base.Dispose(disposing);
        }
    }
}
