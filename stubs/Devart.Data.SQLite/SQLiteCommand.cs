// Stand-in, written for this project, for Devart's SQLiteCommand: an SQL statement on a
// SQLiteConnection, handed on to System.Data.SQLite's command.
using System.Data;
using System.Data.Common;

namespace Devart.Data.SQLite
{
    public class SQLiteCommand : DbCommand
    {
        private readonly System.Data.SQLite.SQLiteCommand _inner = new System.Data.SQLite.SQLiteCommand();
        private SQLiteConnection _connection;

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            _inner.CommandText = commandText;
            DbConnection = connection;
        }

        public override string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                // DbDataAdapter opens and closes the command's connection, so it must see this
                // wrapper, while the statement runs on the wrapped one.
                _connection = (SQLiteConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = (System.Data.SQLite.SQLiteTransaction)value; }
        }

        public new SQLiteDataReader ExecuteReader()
        {
            return new SQLiteDataReader(_inner.ExecuteReader());
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new SQLiteDataReader(_inner.ExecuteReader(behavior));
        }

        public override int ExecuteNonQuery()
        {
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return _inner.ExecuteScalar();
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override void Prepare()
        {
            _inner.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
