/*
 * Stores thumbnails in an SQLite file with one row per id in the thumbnails table. The constructor
 * creates the file, and then the table when it is missing. Every operation opens the shared
 * connection and closes it in a finally block. OpenConnection and CloseConnection keep a count of
 * nested opens, so CreateNewDB called inside the constructor's open reuses the connection and only
 * the outer close shuts it. Save copies the raw database file, and Clear deletes it.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Zalvetor.Logger;

namespace Common.WPF.Services.Thumbnail
{
    public class ThumbnailDBContainer : IThumbnailContainer
    {
        /// <summary>
        /// The id and image are passed as parameters rather than placed in the SQL text.
        /// </summary>
        private const string SelectCommandText = "SELECT Image FROM thumbnails WHERE Id=@id;";
        private const string InsertCommandText = "INSERT INTO thumbnails(Id, Image) VALUES(@id, @image);";
        /// <summary>
        /// Id is the primary key, so inserting a second row with the same id fails. AddThumbnail
        /// checks for an existing row first.
        /// </summary>
        private const string CreateTableCommandText = @"CREATE TABLE [thumbnails] ([Id] VARCHAR NOT NULL PRIMARY KEY,
                                                                                   [Image] BLOB NOT NULL);";

        private const string CreateIndexCommandText = "CREATE INDEX [thumbnails_IdIndex] ON [thumbnails]([Id]);";

        private readonly SQLiteConnection _connection;
        private readonly object _connectionSync = new object();
        /// <summary>
        /// Counts nested opens of the single connection. It is changed only under _connectionSync.
        /// </summary>
        private int _openConnectionCount;
        private readonly string _path;
        public ThumbnailDBContainer(string dbFilePath, int size = 80)
        {
            _path = dbFilePath;
            ThumbnailSize = size;
            _connection = new SQLiteConnection(string.Format("data source={0}; Version=3;Journal Mode=Off", _path));
            Id = Guid.NewGuid();
            // A new file needs both the empty file and the table. An existing file still goes
            // through the table check below.
            if (!File.Exists(_path))
            {
                LoggerService.WriteDebug("Creating new thumbnails file: '{0}'", _path);
                CreateNewDB(true);
            }

            try
            {
                OpenConnection();
                try
                {
                    // Covers an existing file that lacks the table, such as an empty file. The
                    // count comes back as a long, and zero means the table must be created.
                    using (SQLiteCommand command = GetCommand("SELECT count(name) FROM sqlite_master WHERE type='table' AND name='thumbnails'"))
                    {
                        var result = (long)command.ExecuteScalar();
                        if (result == 0)
                        {
                            LoggerService.WriteDebug("DB file , creating table.");
                            CreateNewDB(false);
                        }
                    }
                }
                catch (Exception)
                {
                    LoggerService.WriteDebug("DB file exists, creating thumbnail table.");
                    CreateNewDB(false);
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        public Guid Id { get; private set; }

        public int ThumbnailSize { get; private set; }

        public string FilePath
        {
            get { return _path; }
        }

        /// <summary>
        /// A null image is stored as an empty array because the Image column is NOT NULL. An
        /// existing id keeps its first image. Errors propagate, unlike FilesystemContainer.
        /// </summary>
        public void AddThumbnail(string id, byte[] image)
        {
            try
            {
                if (image == null)
                {
                    image = new byte[0];
                }
                // ImageExists opens and closes the connection itself before the insert opens it
                // again.
                if (ImageExists(id))
                {
                    return;
                }
                OpenConnection();
                using (SQLiteCommand cmd = GetCommand(InsertCommandText))
                {
                    cmd.Parameters.AddWithValue("@id", id);
                    cmd.Parameters.AddWithValue("@image", image);
                    cmd.ExecuteNonQuery();
                }

            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// An empty stored image is returned as null. For example, a thumbnail added with a null
        /// image is saved as zero bytes and reads back as null, the same as a missing id.
        /// </summary>
        public byte[] GetThumbnail(string id)
        {
            byte[] image = null;
            try
            {
                OpenConnection();
                using (SQLiteCommand cmd = GetCommand(SelectCommandText))
                {
                    cmd.Parameters.AddWithValue("@id", id);
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows && reader.Read())
                        {
                            image = reader.GetValue(0) as byte[];
                        }
                        reader.Close();
                    }
                }
                if (image != null && image.Length > 0)
                {
                    return image;
                }
                return null;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Creates or truncates the file at path and fills it with a copy of the database file.
        /// </summary>
        public void Save(string path)
        {
            using (FileStream s = File.Create(path))
            {
                Save(s);
            }
        }

        /// <summary>
        /// Copies the database file byte for byte into the stream and leaves the stream open.
        /// </summary>
        public void Save(Stream stream)
        {
            using (FileStream fs = File.OpenRead(_path))
            {
                fs.CopyTo(stream);
            }
        }

        /// <summary>
        /// Only the constructor creates the file and table, so they are not rebuilt after Clear.
        /// Failures are logged and not thrown.
        /// </summary>
        public void Clear()
        {
            try
            {
                if (File.Exists(_path))
                {
                    File.Delete(_path);
                }
            }
            catch (Exception ex)
            {
                LoggerService.WriteError("Failed to clear Thumbnail DB Container , {0}", ex);
            }
        }

        /// <summary>
        /// Returns true when the select finds any row for the id, even a row holding an empty
        /// image.
        /// </summary>
        private bool ImageExists(string id)
        {
            try
            {
                OpenConnection();
                using (SQLiteCommand cmd = GetCommand(SelectCommandText))
                {
                    cmd.Parameters.AddWithValue("@id", id);
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        return reader.HasRows;
                    }
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// With createDBFile set, an empty file is created first, truncating any existing one. The
        /// table and its index are then created with the same command object.
        /// </summary>
        private void CreateNewDB(bool createDBFile)
        {
            if (createDBFile)
            {
                using (File.Create(_path))
                {
                }
            }
            try
            {
                OpenConnection();
                using (SQLiteCommand command = GetCommand(CreateTableCommandText))
                {
                    command.ExecuteNonQuery();
                    command.CommandText = CreateIndexCommandText;
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// The caller owns the returned command and disposes it.
        /// </summary>
        private SQLiteCommand GetCommand(string commandText = null)
        {
            SQLiteCommand command = _connection.CreateCommand();
            command.CommandText = commandText;
            return command;
        }

        /// <summary>
        /// Only the first of nested opens opens the connection. For example, the constructor's open
        /// moves the count from 0 to 1 and opens it, CreateNewDB moves it to 2 and back to 1, and
        /// the constructor's close takes it to 0 and closes it.
        /// </summary>
        private void OpenConnection()
        {
            lock (_connectionSync)
            {
                _openConnectionCount++;
                if (_openConnectionCount == 1)
                {
                    _connection.Open();
                }
            }
        }

        /// <summary>
        /// A close with no matching open is ignored. The last close closes the connection, and the
        /// next open opens it again.
        /// </summary>
        private void CloseConnection()
        {
            lock (_connectionSync)
            {
                if (_openConnectionCount == 0)
                {
                    return;
                }
                _openConnectionCount--;
                if (_openConnectionCount == 0)
                {
                    _connection.Close();
                }
            }
        }
    }
}
