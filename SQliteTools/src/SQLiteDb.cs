/*
 * Opens a SQLite database through the Devart provider and catalogs its tables once, at
 * construction, exposing them in load order by enumeration and by name through the indexer or
 * Tables. The constructor opens the connection, then BuildTables lists tables, and each
 * SQliteTable reads its own columns straight away on the same connection. Sql runs any query
 * lazily and copies each row into a SQliteRow dictionary, so rows stay valid after the reader
 * advances. Tables found later are not picked up, since the catalog is never rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Devart.Data.SQLite;

namespace SQliteTools
{

    public class SQLiteDb : IEnumerable<SQliteTable>
    {
        public SQLiteConnection Connection { get; private set; }
        public Dictionary<string, SQliteTable> Tables { get { return _tablesIndex; } }

        private readonly List<SQliteTable> _tables = new List<SQliteTable>();
        private readonly Dictionary<string, SQliteTable> _tablesIndex = new Dictionary<string, SQliteTable>();


        /// <summary>
        /// Only reachable through the file constructor, so the connection is always new; opening it
        /// must precede BuildTables, whose queries need an open connection.
        /// </summary>
        private SQLiteDb(SQLiteConnection connection)
        {
            Connection = connection;

            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
            }

            BuildTables();
        }


        public SQLiteDb(string file)
            : this(new SQLiteConnection(string.Format("Data Source={0};", file)))
        {
        }

        private void BuildTables()
        {
            // rootpage is 0 for virtual tables, so only tables with their own storage are listed.
            using (var c = Connection.Read("SELECT * FROM sqlite_master WHERE type='table' and rootpage != 0;"))
            {
                while (c.Read())
                {
                    var t = new SQliteTable(c.GetString("name"), this, Connection);
                    _tables.Add(t);
                    // Indexed by exact name; the indexer throws KeyNotFoundException for an
                    // unknown name.
                    _tablesIndex.Add(t.Name, t);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<SQliteTable> GetEnumerator()
        {
            return _tables.GetEnumerator();
        }

        public SQliteTable this[string tableName]
        {
            get { return _tablesIndex[tableName]; }
        }

        public override string ToString()
        {
            // With tables a and b this gives "[SQliteDb Tables(2): [a,b]]".
            return string.Format("[SQliteDb Tables({0}): [{1}]]", _tables.Count, string.Join(",", _tables.Select(t => t.Name).ToArray()));
        }

        public string Describe()
        {
            var sb = new StringBuilder();
            foreach (var t in _tables)
            {
                sb.AppendFormat("\nTable {0}:", t.Name);
                foreach (var c in t.Columns)
                {
                    sb.AppendFormat("\n\t{0} ({1})", c.Name, c.Type);
                }
                sb.Append("\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each field is added under its column name, so a query returning two columns with the
        /// same name makes Dictionary.Add throw ArgumentException.
        /// </summary>
        static SQliteRow ReadRow(IDataReader reader)
        {
            var row = new SQliteRow();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                //This is a ugly hack to avoid an error coused be a marshalling error in the 
                //Devart SQLite provider that trows an exception when boxing int64 values
                if (reader.GetDataTypeName(i) == "TIMESTAMP" && !reader.IsDBNull(i))
                {
                    // Only non-null values take these typed paths; a NULL falls through to
                    // GetValue and is stored as returned by the provider.
                    row.Add(reader.GetName(i), reader.GetDouble(i));
                }
                else if (reader.GetDataTypeName(i) == "INT" && !reader.IsDBNull(i))
                {
                    row.Add(reader.GetName(i), reader.GetInt64(i));
                }
                else
                {
                    row.Add(reader.GetName(i), reader.GetValue(i));
                }
            }
            return row;
        }

        /// <summary>
        /// Nothing runs until enumeration starts; the reader is disposed when enumeration ends or
        /// the enumerator is disposed.
        /// </summary>
        public IEnumerable<SQliteRow> Sql(string sql)
        {
            using (var reader = Connection.Read(sql))
            {
                while (reader.Read())
                {
                    yield return ReadRow(reader);
                }
            }
        }
    }
}
