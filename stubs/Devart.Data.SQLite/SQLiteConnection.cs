// Stand-in, written for this project, for Devart's SQLiteConnection: an open SQLite database file,
// handed on to System.Data.SQLite (which runs on the system's sqlite3). Callers pass Devart's
// "Data Source=FILE" or "Data Source=FILE;", which System.Data.SQLite reads the same way.
using System.Data;
using System.Data.Common;

namespace Devart.Data.SQLite
{
    public class SQLiteConnection : DbConnection
    {
        internal readonly System.Data.SQLite.SQLiteConnection Inner;

        public SQLiteConnection(string connectionString)
        {
            Inner = new System.Data.SQLite.SQLiteConnection(connectionString);
        }

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database { get { return Inner.Database; } }

        public override string DataSource { get { return Inner.DataSource; } }

        public override string ServerVersion { get { return Inner.ServerVersion; } }

        public override ConnectionState State { get { return Inner.State; } }

        public override void Open()
        {
            Inner.Open();
        }

        public override void Close()
        {
            Inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            Inner.ChangeDatabase(databaseName);
        }

        public new SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Inner.BeginTransaction(isolationLevel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
