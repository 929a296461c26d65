using System;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using SQliteTools;
using Xunit;

namespace SQliteTools.Tests
{
    public class SQLiteDbTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "sqlitetools-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly SQLiteDb _db;

        public SQLiteDbTests()
        {
            using (var connection = new SQLiteConnection(string.Format("Data Source={0}", _file)))
            {
                connection.Open();
                connection.Execute(
                    "CREATE TABLE people (id INTEGER PRIMARY KEY, name TEXT, age INT, seen TIMESTAMP, note);" +
                    "INSERT INTO people VALUES (1, 'Ann', 30, 1.5, NULL), (2, 'Bob', NULL, NULL, 'x');" +
                    "CREATE TABLE \"odd\"\"name\" (v BLOB);" +
                    "INSERT INTO \"odd\"\"name\" VALUES (x'0102');" +
                    "CREATE VIEW adults AS SELECT name FROM people WHERE age >= 18;");
            }
            _db = new SQLiteDb(_file);
        }

        public void Dispose()
        {
            _db.Connection.Dispose();
            File.Delete(_file);
        }

        [Fact]
        public void Open_ListsTablesWithTheirColumns_ButNoViews()
        {
            Assert.Equal(new[] { "people", "odd\"name" }, _db.Select(t => t.Name));
            Assert.Equal(new[] { "id INTEGER", "name TEXT", "age INT", "seen TIMESTAMP", "note " },
                _db["people"].Columns.Select(c => c.Name + " " + c.Type));
            Assert.Equal("v", _db.Tables["odd\"name"].Columns.Single().Name);
            Assert.False(_db.Tables.ContainsKey("adults"));
        }

        [Fact]
        public void Rows_AreDictionariesTypedByTheDeclaredColumnType()
        {
            var rows = _db["people"].ToList();

            Assert.Equal(1L, rows[0]["id"]);
            Assert.Equal("Ann", rows[0]["name"]);
            Assert.Equal(30L, rows[0]["age"]);
            Assert.Equal(1.5, rows[0]["seen"]);
            Assert.Equal(DBNull.Value, rows[0]["note"]);
            Assert.Equal(DBNull.Value, rows[1]["age"]);
            Assert.Equal(DBNull.Value, rows[1]["seen"]);
            Assert.Equal(new byte[] { 1, 2 }, _db["odd\"name"].Single()["v"]);
        }

        [Fact]
        public void Sql_RunsOnTheOpenDatabase_AndTablesReadItsCurrentRows()
        {
            _db.Connection.Execute("INSERT INTO people (name, age) VALUES ('Cy', 40)");

            Assert.Equal(new[] { "Ann", "Cy" }, _db.Sql("SELECT * FROM adults ORDER BY name").Select(r => (string)r["name"]));
            Assert.Equal("3", _db.Connection.ExecuteScalar("SELECT count(*) FROM people"));
            Assert.Equal(3, _db["people"].Count());
        }

        [Fact]
        public void Describe_ListsEachTableAndColumnWithItsType()
        {
            Assert.Equal(
                "\nTable people:\n\tid (INTEGER)\n\tname (TEXT)\n\tage (INT)\n\tseen (TIMESTAMP)\n\tnote ()\n" +
                "\nTable odd\"name:\n\tv (BLOB)\n",
                _db.Describe());
        }
    }
}
