/*
 * Shows a SQLite database file in a WpfDatabaseView. LoadDBFile lists the file's tables and binds
 * them through a CollectionView. It also starts a background thread that fills in each table's row
 * count. Choosing a table, and the initial first table, reads all of its rows into a DataTable
 * that is handed to the grid. Each query opens its own connection from the stored path, and the
 * worker thread shares the TableInfo objects with the UI until Dispose sets the cancel event. The
 * view's export action writes the selected rows as CSV, and its decode action opens a decoding
 * window on the same file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Data;
using Common.Resources;
using Devart.Data.SQLite;
using Services;
using Services.Configuration;
using Services.Trace;
using TableExport;
using WPFComponents.Core;
using WPFComponents.DatabaseView;
using WPFComponents.DecodingTool.Logic.Decoding.Models;
using WPFComponents.DecodingTool.UI.ViewModels.Decoding;
using WPFComponents.DecodingTool.UI.Views;
using WPFComponents.Utils;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.DataDisplay.DatabaseView
{
    internal class DatabaseDisplayViewContent : AbstractViewContent<DatabaseDisplayController>
    {
        #region Fields
        private readonly string TITLE = ResourceService.GetString("DatabaseDisplayViewContentDatabaseview");
        private WpfDatabaseView _view;
        private string _dbFilePath = string.Empty;
        /// <summary>
        /// Filled once by FillTables. The row-count thread then sets Rows on these same objects
        /// while the view is displaying them.
        /// </summary>
        private List<TableInfo> _tables = new List<TableInfo>();
        private CollectionView _tablesView = null;
        private Thread _workerThread;
        /// <summary>
        /// Set by Dispose. The row-count thread checks it after each table and returns once it is
        /// signalled.
        /// </summary>
        private ManualResetEvent _cancelThread = new ManualResetEvent(false);
        private string _dbFileName;
        /// <summary>
        /// Supplies the export encoding and separator read by CurrentEncoding and CurrentSeperator.
        /// </summary>
        private CSVExportConfiguration _csvConfig = ConfigurationService.GetSection<CSVExportConfiguration>();
        #endregion Fields

        #region Constructor
        public DatabaseDisplayViewContent()
        {
            this.Title = TITLE;
            Icon = Properties.Resources.Document.ToImageSource();
            _view = new WpfDatabaseView();
            _view.AddIsSelectedColumn = true;
            // The view calls this with its current table and the target file path.
            _view.ExportToExcelAction = new Action<DataTable, string>(ExportToExcel);
            _view.DecodeAction = OpenDecodingTool;
            Content = _view;
        }

        #endregion

        #region Public
        /// <summary>
        /// Throws on a null or empty path. Tables are listed synchronously, then row counts fill in
        /// on a background thread; the first table's rows are loaded at once.
        /// </summary>
        public void LoadDBFile(string dbFilePath, string fileName)
        {
            if (string.IsNullOrEmpty(dbFilePath))
                throw new ArgumentNullException("dbFilePath");

            _dbFileName = fileName;
            _dbFilePath = dbFilePath;

            // Tables are listed before the default view is taken, because a view over a plain List
            // is not told about later additions.
            FillTables();
            _tablesView = CollectionViewSource.GetDefaultView(_tables) as CollectionView;
            _tablesView.CurrentChanged += _collectionView_CurrentChanged;
            _view.Tables = _tablesView;
            // The default view already points at the first table, so CurrentChanged does not fire;
            // that table's rows are loaded directly.
            _tablesView.MoveCurrentToFirst();
            _collectionView_CurrentChanged(_tablesView, EventArgs.Empty);
        }

        #endregion Public

        #region Private
        /// <summary>
        /// Quotes an SQL identifier by wrapping it in double quotes and doubling any quotes inside
        /// it. For example, my"tab becomes "my""tab", and null becomes "".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Builds three resource-formatted lines (file name, table name, row count), followed by
        /// the column captions. Each caption is followed by the separator, so the caption line ends
        /// with a trailing separator, and isSelected is left out. The rows argument is the number
        /// of selected rows, not the table's total.
        /// </summary>
        private string GetHeaderForExcel(DataTable table, int rows)
        {
            StringBuilder builder = new StringBuilder();
            string dbFileNameFormat = ResourceService.GetString("DatabaseFileNameFormat");
            string tableNameFormat = ResourceService.GetString("DatabaseTableNameFormat");
            string dbTotalRowsFormat = ResourceService.GetString("DatabaseTotalRowsFormat");
            builder.AppendLine(String.Format(dbFileNameFormat, _dbFileName));
            builder.AppendLine(String.Format(tableNameFormat, table.TableName));
            builder.AppendLine(String.Format(dbTotalRowsFormat,rows));
            foreach (DataColumn tableColumn in table.Columns)
            {
                if (tableColumn.Caption != "isSelected")
                {
                    builder.AppendFormat("{0}{1}", tableColumn.Caption, CurrentSeperator);
                }
            } 

            return builder.ToString();
        }

        private System.Text.Encoding CurrentEncoding
        {
            get
            {
                // UTF16 maps to Encoding.Unicode, which is little-endian UTF-16; every other
                // setting writes UTF-8.
                return _csvConfig.ExportEncoding == CSVEncoding.UTF16 ? System.Text.Encoding.Unicode : System.Text.Encoding.UTF8;
            }
        }

        private string CurrentSeperator
        {
            // Any setting other than Comma gives a tab.
            get { return _csvConfig.Separator == CSVSeparator.Comma ? "," : "\t"; }
        }
        
        /// <summary>
        /// Opens the decoding tool on the database shown.
        /// </summary>
        private void OpenDecodingTool()
        {
            // The window's view model is bound before the model loads the database, and the window
            // then opens without blocking.
            var model = new DecodingModel();
            var window = new DecodingWindow { DataContext = new DecodingViewModel(model) };
            model.LoadDatabase(_dbFilePath);
            window.Show();
        }

        private void ExportToExcel(DataTable table, string filePath)
        {
            try
            {
                // AcceptChanges commits pending grid edits, such as ticked isSelected boxes,
                // before the rows are copied. ToTable then copies only the rows that pass the
                // default view's filter, in its sort order.
                table.AcceptChanges();
                var defaultView = table.DefaultView;
                var filteredView = defaultView.ToTable();

                using (StreamWriter outputFile = new StreamWriter(filePath, false, CurrentEncoding))
                {
                    // Only rows whose isSelected value is 1 are exported. The header's row count
                    // is taken from this selection.
                    DataRow[] selectedRows = filteredView.Select("isSelected=1");
                    outputFile.WriteLine(GetHeaderForExcel(filteredView, selectedRows.Length));
                    
                    var selectedColumnIndex = filteredView.Columns["isSelected"].Ordinal;

                    foreach (DataRow row in selectedRows)
                    {
                        StringBuilder valuesBuilder = new StringBuilder();

                        for (int i = 0; i < filteredView.Columns.Count; i++)
                        {
                            if(i != selectedColumnIndex)
                            {
                                if (valuesBuilder.Length > 0)
                                {
                                    valuesBuilder.Append(CurrentSeperator);
                                }
                                
                                // Column types are read from the source table; ToTable keeps the
                                // same column order, so index i points at the same column in both
                                // tables.
                                if (table.Columns[i].DataType == typeof(string))
                                {
                                    // String cells are written as a quoted ="value" field so a spreadsheet keeps
                                    // them as text, and newlines become spaces to keep one record
                                    // per line.
                                    valuesBuilder.AppendFormat("\"=\"\"{0}\"\"\"", row[i].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\"", "\"\"\"\""));
                                }
                                else
                                {
                                    // Non-string values are written in their default text form,
                                    // without quotes.
                                    valuesBuilder.Append(row[i]);
                                }
                            }
                        }

                        outputFile.WriteLine(valuesBuilder.ToString());
                    }

                    outputFile.Flush();
                    outputFile.Close();
                }
            }
            catch (Exception exc)
            {
                // Any failure, such as a target file that cannot be opened, is traced and shown to
                // the user. Rows already written stay in the file.
                Trace.WriteLine(exc.ToString());
                System.Windows.MessageBox.Show(exc.Message, TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }

        }
        void _collectionView_CurrentChanged(object sender, EventArgs e)
        {
            // The filter is cleared before each load so that one table's filter is not applied to
            // the next table's columns.
            _view.ClearFilter();
            if (_tablesView.CurrentItem != null)
            {
                TableInfo table = _tablesView.CurrentItem as TableInfo;
                if (table != null)
                    LoadTableContent(table.Name);
            }
        }

        /// <summary>
        /// Creates one column per schema row, named by ColumnName and given the default string
        /// type, so values assigned later are stored as text. A duplicate column name makes
        /// Columns.Add throw.
        /// </summary>
        private DataTable CreateDataTableFromSchema(DataTable schemaTable)
        {
            DataTable table  = new DataTable();
            foreach (DataRow dr in schemaTable.Rows)
            {
                Trace.WriteLine(dr["DataType"].ToString().ToUpper());
                table.Columns.Add(dr["ColumnName"].ToString());
            }

            return table;
        }

        private DataTable LoadReaderContent(string tableName)
        {
            DataTable data = null;

            try
            {
                // Each call opens a fresh connection, so the UI thread and the row-count thread
                // can both use this method at the same time.
                using (SQLiteConnection connection = new SQLiteConnection(String.Format("Data Source={0}", _dbFilePath)))
                {
                    connection.Open();
                    // Rows come back in rowid order. The table name is quoted so that names with
                    // spaces or quotes still parse.
                    using (SQLiteCommand command = new SQLiteCommand(String.Format("SELECT * FROM {0} ORDER BY ROWID ASC", QuoteIdentifier(tableName)), connection))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            DataTable schemaTable = reader.GetSchemaTable();
                            data = CreateDataTableFromSchema(schemaTable);
                            data.TableName = tableName;
                            while (reader.Read())
                            {
                                DataRow row = data.NewRow();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    // The declared type name chooses the reader method, and each
                                    // value is then converted to the string column. NULL cells are
                                    // skipped and stay DBNull.
                                    string datatype = reader.GetDataTypeName(i);
                                    if (!reader.IsDBNull(i))
                                    {
                                        switch (datatype)
                                        {
                                            case "TIMESTAMP":
                                                row[i] = reader.GetDouble(i);
                                                break;
                                            case "INT":
                                            case "INTEGER":
                                                row[i] = reader.GetInt64(i);
                                                break;
                                            case "BLOB":
                                            case "TEXT":
                                                row[i] = reader.GetString(i);
                                                break;
                                            default:
                                                row[i] = reader.GetValue(i);
                                                break;
                                        }
                                    }
                                }
                                data.Rows.Add(row);
                            }
                            reader.Close();
                        }
                    }

                    connection.Close();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }

            // Returns null when the failure comes before the schema is read; otherwise it returns
            // the rows read up to the failure.
            return data;
        }

        private void LoadTableContent(string tableName)
        {
            try
            {
                // A null result from LoadReaderContent throws on the column loop below and lands
                // in the catch, leaving the grid as it was.
                DataTable data = LoadReaderContent(tableName);
                //Set all columns to read only
                foreach (DataColumn tableColumn in data.Columns)
                {
                    tableColumn.ReadOnly = true;
                }

                //Ok, but allow changes in the selected column:
                data.Columns[0].ReadOnly = false;

                _view.SetGridData(data);
            }
            catch (Exception exc)
            {
                TraceService.Trace(TraceLevel.Error, exc.Message);
                global::Services.Logger.ServiceLog.Error(exc);
            }
        }

        private void FillTables()
        {
            try
            {
                DataSet data = new DataSet();
                using (SQLiteConnection connection = new SQLiteConnection(String.Format("Data Source={0}", _dbFilePath)))
                {
                    // The rootpage!=0 condition leaves out entries with no storage of their own,
                    // such as virtual tables. Names are returned in sorted order.
                    using (SQLiteCommand command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' AND rootpage!=0 ORDER BY name ASC", connection))
                    {
                        using (SQLiteDataAdapter da = new SQLiteDataAdapter())
                        {
                            da.SelectCommand = command;
                            // Fill opens and closes the connection itself.
                            da.Fill(data);
                        }
                    }
                }

                foreach (DataRow row in data.Tables[0].Rows)
                {
                    _tables.Add(new TableInfo(row[0].ToString()));
                }

                // The thread starts only after the list is complete. It is a background thread, so
                // it does not keep the process alive.
                _workerThread = new Thread(FillTablesRowNumbers) { Name = "TableRowsThread", IsBackground = true };
                _workerThread.Start();
            }
            catch (Exception exc)
            {
                TraceService.Trace(TraceLevel.Error, ResourceService.GetString("DatabaseDisplayFillTablesError"));
                global::Services.Logger.ServiceLog.Error(exc);
                // On failure the list is emptied, so the view shows no tables and no row-count
                // thread runs.
                _tables.Clear();
            }
        }

        /// <summary>
        /// Runs on the worker thread over one shared connection. For each table it tries COUNT(*),
        /// then COUNT(ROWID), then loading every row and counting them. Only when all three fail is
        /// a warning traced, and Rows is left unchanged.
        /// </summary>
        private void FillTablesRowNumbers()
        {
            using (SQLiteConnection connection = new SQLiteConnection(String.Format("Data Source={0}", _dbFilePath)))
            {
                connection.Open();
                foreach (TableInfo table in _tables)
                {
                    try
                    {
                        SetRowCount(table, connection);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            SetRowCountByRowId(table, connection);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                SetRowCountByLoadingTableContent(table);
                            }
                            catch (Exception exc)
                            {
                                TraceService.Trace(TraceLevel.Warning, String.Format("Failed to get row count to table '{0}', Error:{1}", table.Name,exc.Message));
                            }
                        }
                    }

                    // A one-millisecond wait polls the cancel event between tables. Returning here
                    // also disposes the connection through the using block.
                    if (_cancelThread.WaitOne(1))
                        return;
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Opens the shared connection only when it is closed, so each count attempt starts from an
        /// open connection.
        /// </summary>
        private static void ReopenConnection(SQLiteConnection connection)
        {
            if (connection.State == ConnectionState.Closed)
                connection.Open();
        }

        /// <summary>
        /// Uses its own connection through LoadReaderContent. A null result throws on Rows, which
        /// counts as this attempt failing.
        /// </summary>
        private void SetRowCountByLoadingTableContent(TableInfo tableInfo)
        {
            DataTable data = LoadReaderContent(tableInfo.Name);
            tableInfo.Rows = data.Rows.Count;
        }

        private static void SetRowCountByRowId(TableInfo tableInfo, SQLiteConnection connection)
        {
            ReopenConnection(connection);

            using (SQLiteCommand command = new SQLiteCommand(String.Format("SELECT COUNT(ROWID) FROM {0}", QuoteIdentifier(tableInfo.Name)), connection))
            {
                // ExecuteScalar's boxed result is unboxed to long. Any other boxed type throws
                // InvalidCastException, which sends the caller on to the next counting method.
                tableInfo.Rows = (long)command.ExecuteScalar();
            }
        }

        private static void SetRowCount(TableInfo tableInfo, SQLiteConnection connection)
        {
            ReopenConnection(connection);

            using (SQLiteCommand command = new SQLiteCommand(String.Format("SELECT COUNT(*) FROM {0}", QuoteIdentifier(tableInfo.Name)), connection))
            {
                tableInfo.Rows = (long)command.ExecuteScalar();
            }
        }
        #endregion Private
        
        #region Overrides
        protected override void Dispose(bool disposing)
        {
            // The cancel event is set whether or not disposing is true, so the row-count thread
            // stops after its current table.
            _cancelThread.Set();
            if (disposing)
            {
                // Detaching the handler stops later current-item changes from loading tables into
                // this view.
                if (_tablesView != null)
                    _tablesView.CurrentChanged -= _collectionView_CurrentChanged;
            }
            base.Dispose(disposing);
        }
        #endregion Overrides
    }
}
