using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SQliteTools;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;

namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// A SQLite file as the decoding tool reads it, through SQliteTools: its tables, their
    /// columns and their rows. A cell's value is its text; bytes are given as hex digits.
    /// </summary>
    public class SQLiteDatabaseDataSource : IDatabaseDataSource
    {
        public SQLiteDatabaseDataSource(string filePath)
        {
            FilePath = filePath;
            var db = new SQLiteDb(filePath);
            TableSource = db.Select(t => new SQLiteTableDataSource(db, t)).ToList();
        }

        public string FilePath { get; private set; }

        public IEnumerable<ITableDataSource> TableSource { get; private set; }
    }

    public class SQLiteTableDataSource : ITableDataSource
    {
        private readonly SQLiteDb _db;

        public SQLiteTableDataSource(SQLiteDb db, SQliteTable table)
        {
            _db = db;
            Name = table.Name;
            Columns = table.Columns.Select(c => new SQLiteColumnDataSource(this, c)).ToList();
        }

        public string Name { get; private set; }

        public int RowCount
        {
            get { return int.Parse(_db.Connection.ExecuteScalar("SELECT COUNT(*) FROM " + Quote(Name)), CultureInfo.InvariantCulture); }
        }

        public IEnumerable<IColumnDataSource> Columns { get; private set; }

        public IEnumerable<IRowDataSource> GetRows(int index, int count, string sortBy)
        {
            var sql = "SELECT * FROM " + Quote(Name) + (string.IsNullOrEmpty(sortBy) ? string.Empty : " ORDER BY " + Quote(sortBy));
            var columns = Columns.ToDictionary(c => c.Name);
            return _db.Sql(sql).Skip(index).Take(count)
                      .Select(r => (IRowDataSource) new SQLiteRowDataSource(r.ToDictionary(p => p.Key, p => (ICellDataSource) new SQLiteCellDataSource(columns[p.Key], p.Value))))
                      .ToList();
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }

    public class SQLiteColumnDataSource : IColumnDataSource
    {
        private readonly List<DecodingFunction> _decodingFunctions = new List<DecodingFunction>();

        public SQLiteColumnDataSource(ITableDataSource table, SQliteTable.Column column)
        {
            Table = table;
            Name = column.Name;
            DataType = column.Type;
        }

        public string Name { get; private set; }

        public string DataType { get; private set; }

        public IEnumerable<DecodingFunction> DecodingFunctions
        {
            get { return _decodingFunctions; }
        }

        public ITableDataSource Table { get; private set; }

        public void ClearDecodingFunctions()
        {
            _decodingFunctions.Clear();
            OnDecodingFunctionsChanged();
        }

        public void AppendDecodingFunction(DecodingFunction function)
        {
            _decodingFunctions.Add(function);
            OnDecodingFunctionsChanged();
        }

        public event EventHandler DecodingFunctionsChanged;

        private void OnDecodingFunctionsChanged()
        {
            if (DecodingFunctionsChanged != null)
                DecodingFunctionsChanged(this, EventArgs.Empty);
        }
    }

    public class SQLiteRowDataSource : IRowDataSource
    {
        public SQLiteRowDataSource(IDictionary<string, ICellDataSource> cells)
        {
            Cells = cells;
        }

        public IDictionary<string, ICellDataSource> Cells { get; private set; }

        public bool IsDeleted
        {
            get { return false; }
        }
    }

    public class SQLiteCellDataSource : ICellDataSource
    {
        public SQLiteCellDataSource(IColumnDataSource column, object value)
        {
            Column = column;
            var bytes = value as byte[];
            Value = value == null || value is DBNull ? null
                  : bytes != null ? BitConverter.ToString(bytes).Replace("-", string.Empty)
                  : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public IColumnDataSource Column { get; private set; }

        public string Value { get; private set; }
    }
}
