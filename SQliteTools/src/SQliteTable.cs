using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.Data.SQLite;

namespace SQliteTools
{
    public class SQliteTable : IEnumerable<SQliteRow>
    {
        private readonly SQLiteDb _db;
        private readonly SQLiteConnection _connection;
        public string Name { get; private set; }
        public List<Column> Columns { get; private set; }

        public SQliteTable(string tableName, SQLiteDb db, SQLiteConnection connection)
        {
            Name = tableName;
            _db = db;
            _connection = connection;
            Columns = new List<Column>();
            BuildColumns();
        }

        private void BuildColumns()
        {
            // The name is quoted as an identifier with embedded quotes doubled, so my"t becomes
            // "my""t".
            using (var c = _connection.Read(string.Format("pragma table_info(\"{0}\")", Name.Replace("\"", "\"\""))))
            {
                while (c.Read())
                {
                    Columns.Add(new Column(c.GetString("name"), c.GetString("type")));
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<SQliteRow> GetEnumerator()
        {
            // Each call starts a new query, and the reader stays open until that enumeration
            // finishes.
            return _db.Sql(string.Format("SELECT * FROM \"{0}\"", Name.Replace("\"", "\"\""))).GetEnumerator();
        }

        public override string ToString()
        {
            return string.Format("[SQTable '{0}'  Columns({1}): [{2}]]", Name, Columns.Count, string.Join(",", Columns.Select(c => c.Name).ToArray()));
        }

        /// <summary>
        /// Immutable pair of column name and declared type text.
        /// </summary>
        public class Column
        {
            public override string ToString()
            {
                return string.Format("[Column '{0}' ({1})]", Name, Type);
            }

            public Column(string name, string type)
            {
                Name = name;
                Type = type;
            }

            public string Name { get; private set; }
            public string Type { get; private set; }
        }
    }
}
