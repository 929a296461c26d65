/*
 * Shows the tables carved from a phone database file and lets the user export checked rows to a
 * CSV-style file. LoadDBFile starts a PhoneDBCarver that fills _dbTables. When the carver reports
 * completion, a list of table names and row counts is bound to the view, and selecting an entry
 * loads that table into the grid. Export writes a header block followed only by rows whose
 * isSelected column is 1, using the separator and encoding from the CSV export configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Logic.Services.Carving;
using Logic.Services.Media;
using Presentation.Core;
using Presentation.Properties;
using Services.Configuration;
using Services.Logger;
using Services.Trace;
using TableExport;
using WPFComponents.DatabaseView;
using WPFComponents.Utils;
using ZalvetorResources = Common.Resources.ResourceService;
using TraceLevel = Services.Trace.TraceLevel;

namespace Presentation.DataDisplay.DataBase
{
  internal class PhoneDBDisplayViewContent : AbstractViewContent<PhoneDBDisplayController>
  {
    private WpfDatabaseView _view;
    private System.Windows.Data.CollectionView _tablesView;
    /// <summary>
    /// Holds one entry per carved table, with its name and row count, and is bound to the view as
    /// the table list.
    /// </summary>
    private readonly List<TableInfo> _tables = new List<TableInfo>();
    private readonly string TITLE = "Test PhoneDB";
    private Thread _workerThread;
    /// <summary>
    /// Set when the view is disposed.
    /// </summary>
    private readonly ManualResetEvent _cancelThread = new ManualResetEvent(false);
    private DataFileItem _dataFileItem;
    private PhoneDBCarver _carver;
    private Data.Files.Node _node;
    private readonly CSVExportConfiguration _csvConfig = ConfigurationService.GetSection<CSVExportConfiguration>();
    /// <summary>
    /// Filled by the carver, then read by FillTables and LoadReaderContent.
    /// </summary>
    private ObservableCollection<DataTable> _dbTables = new ObservableCollection<DataTable>();

    public PhoneDBDisplayViewContent()
    {
      Title = TITLE;
      Icon = Resources.Document.ToImageSource();
      _view = new WpfDatabaseView { AddIsSelectedColumn = true };

      _view.ExportToExcelAction = ExportToExcel;
      Content = _view;
    }

    public void LoadDBFile(object data)
    {
      // The argument must be a DataFileItem, or the cast throws.
      _dataFileItem = (DataFileItem)data;
      _node = _dataFileItem.Node;
      _carver = new PhoneDBCarver(_node.FileSystem.DataStore.ProjectState);
      // The handler is attached before Run so a completion raised during Run is still received.
      _carver.CarvingFinished += _carver_CarvingFinished;
      _carver.Run(_dbTables, _node);
    }

    void _carver_CarvingFinished(PhoneDBCarver obj)
    {
      // Tables are summarised first so the collection view built over _tables already has its
      // entries.
      FillTables();
      _tablesView = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(_tables);
      _tablesView.CurrentChanged += _collectionView_CurrentChanged;
      _view.Tables = _tablesView;
      // CurrentChanged is hooked before this move, so moving to the first entry loads the first
      // table into the grid.
      _tablesView.MoveCurrentToFirst();
    }

    /// <summary>
    /// Appends to _tables without clearing it first.
    /// </summary>
    private void FillTables()
    {
      for (int i = 0; i < _dbTables.Count; i++)
      {
          var talbleInfo = new TableInfo(_dbTables[i].TableName)
          {
              Rows = _dbTables[i].Rows.Count
          };
          _tables.Add(talbleInfo);
      }
    }

    /// <summary>
    /// Produces the table name line, the row count line and one line of column captions, each
    /// caption followed by the separator. Two columns A and B with a comma give "A,B,". The
    /// isSelected column is left out. rows is the number of exported rows, not the table's total.
    /// </summary>
    private string GetHeaderForExcel(DataTable table, int rows)
    {
      var sb = new StringBuilder();
      var dbDisplaySettings = ZalvetorResources.GetString("DatabaseFileNameFormat");
      var tableSetting = ZalvetorResources.GetString("DatabaseTableNameFormat");
      var totalRowsSetting = ZalvetorResources.GetString("DatabaseTotalRowsFormat");
      sb.AppendLine(String.Format(tableSetting, table.TableName));
      sb.AppendLine(String.Format(totalRowsSetting, rows));
      foreach (DataColumn column in table.Columns)
      {
        if (column.Caption != "isSelected")
        {
          sb.AppendFormat("{0}{1}", column.Caption, CurrentSeperator);
        }
      }
      return sb.ToString();
    }

    private Encoding CurrentEncoding
    {
      get
      {
        // The Unicode setting writes UTF-16, and any other setting writes UTF-8.
        return _csvConfig.ExportEncoding == CSVEncoding.Unicode 
          ? Encoding.Unicode 
          : Encoding.UTF8;
      }
    }

    private string CurrentSeperator
    {
      get
      {
        // The Comma setting gives ",", and any other setting gives a tab.
        return _csvConfig.Separator == CSVSeparator.Comma 
          ? ","
          : "\t";
      }
    }

    private void ExportToExcel(DataTable table, string filePath)
    {
      try
      {
        // Committing pending edits first makes the copied table carry the user's latest check-box
        // changes.
        table.AcceptChanges();
        var dv = table.DefaultView;
        var dt = dv.ToTable();
        using (var writer = new StreamWriter(filePath, false, CurrentEncoding))
        {
          // Only checked rows are exported. With none checked, the file holds just the header.
          var rows = dt.Select("isSelected=1");
          writer.WriteLine(GetHeaderForExcel(dt, rows.Length));
          // The isSelected column is skipped in each row so the data lines match the header's
          // columns.
          int isSelectedOrdinal = dt.Columns["isSelected"].Ordinal;
          foreach (var row in rows)
          {
            var sb = new StringBuilder();
            for (int i = 0; i < dt.Columns.Count; i++)
            {
              if (i != isSelectedOrdinal)
              {
                if (sb.Length > 0)
                  sb.Append(CurrentSeperator);
                // Only string columns are quoted, and other values are written as their default
                // text. For example, He said "hi" becomes "He said ""hi""", while 42 stays 42.
                if (table.Columns[i].DataType == typeof(string))
                {
                  // Newlines become spaces so each record stays on one line. Embedded quotes are
                  // doubled.
                  sb.AppendFormat("\"{0}\"", row[i].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\"", "\"\""));
                }
                else
                {
                  sb.Append(row[i]);
                }
              }
            }
            writer.WriteLine(sb.ToString());
          }
          writer.Flush();
          writer.Close();
        }
      }
      catch (Exception ex)
      {
        // Any failure, an unwritable path included, is traced and shown in an error box instead of
        // propagating.
        Trace.WriteLine(ex.ToString());
        System.Windows.MessageBox.Show(ex.Message, TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
      }
    }

    void _collectionView_CurrentChanged(object sender, EventArgs e)
    {
      // The filter is cleared before switching so a filter set on the previous table does not
      // carry over.
      _view.ClearFilter();
      if (_tablesView.CurrentItem != null)
      {
        var table = _tablesView.CurrentItem as TableInfo;
        if (table != null)
          LoadTableContent(table.Name);
      }
    }

    /// <summary>
    /// Returns the first carved table with exactly this name, or null when none matches.
    /// </summary>
    private DataTable LoadReaderContent(string tableName)
    {
      try
      {
        foreach (var table in _dbTables)
        {
          if (table.TableName == tableName)
          {
            return table;
          }
        }
      }
      catch (Exception exc)
      {
        Trace.WriteLine(exc.ToString());
      }
      return null;
    }

    private void LoadTableContent(string tableName)
    {
      try
      {
        DataTable dt = LoadReaderContent(tableName);
        foreach (DataColumn col in dt.Columns)
        {
          // Every column is made read-only, then the first column alone is made editable again.
          col.ReadOnly = true;
        }
        dt.Columns[0].ReadOnly = false;
        _view.SetGridData(dt);
      }
      catch (Exception exc)
      {
        // A table name with no match makes the column loop throw, and this catch traces and logs
        // it.
        TraceService.Trace(TraceLevel.Error, exc.Message);
        ServiceLog.Error(exc);
      }
    }


    protected override void Dispose(bool disposing)
    {
      // The event is set on both dispose paths. The collection-view handler is detached only on an
      // explicit dispose.
      _cancelThread.Set();
      if (disposing
          && _tablesView != null)
      {
        _tablesView.CurrentChanged -= _collectionView_CurrentChanged;
      }
      base.Dispose(disposing);
    }

  }

}
