using System;
using System.Collections.Generic;
using System.Linq;
using Services.Application;
using Services.Db;
using Services.Db.Interfaces;
using Services.WatchLists.Queries;
using System.Security;

namespace Services.WatchLists
{
    /// <summary>
    /// Watch List item entry context
    /// </summary>
    public class EntriesContext : AbstractDbContext
    {
        #region Constants

        /// <summary>
        /// Shared by every instance, so the table check runs once per process, not once per
        /// context.
        /// </summary>
        private static bool _isInitialized;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Watch List item entry context constructor
        /// </summary>
        public EntriesContext()
        {
            // Reader and writer are registered on every instance, before the early return, since
            // each context holds its own registrations.
            RegisterReader(typeof(EntriesReader), typeof(WatchListItemEntry));
            RegisterWriter(typeof(EntriesWriter), typeof(WatchListItemEntry));
            
            if (_isInitialized)
                return;
            
            // The flag is set only after this returns; if creation throws, the next constructor
            // tries again.
            CreateTableIfNotExists();
            _isInitialized = true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Create watchlist entries table in the settings database.
        /// Set index in creation time.
        /// If there is a need to change the current table contents, set a new version table and
        /// maintain the backward compatibility everywhere, especially at import current settings file (database)
        /// procedure.
        /// </summary>
        private void CreateTableIfNotExists()
        {
            using (var connection = GetConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='wlentries'";
                    // An existing table is kept as it is; its columns are never checked or
                    // migrated here.
                    if ((long) command.ExecuteScalar() > 0)
                    {
                        _isInitialized = true;
                        return;
                    }

                    // Ids are stored as GUID bytes, while KeyToFind holds the owning list's GUID
                    // as text so queries can match it with a string.
                    command.CommandText = @"CREATE TABLE [wlentries] (
                                        [id] BLOB NOT NULL PRIMARY KEY,
                                        [WatchListGuid] BLOB NOT NULL,
                                        [KeyToFind] TEXT NOT NULL,                                          
                                        [EntryValue] TEXT NOT NULL,
                                        [MatchCase] TEXT NOT NULL,
                                        [FindWholeWordOnly] TEXT NOT NULL,
                                        [MatchColor] TEXT NOT NULL);";

                    command.ExecuteNonQuery();

                    // Entry queries filter on KeyToFind, so this index serves every per-list read
                    // and delete.
                    command.CommandText = "CREATE INDEX [wlentries_KeyToFind] ON [wlentries]([KeyToFind]);";
                    command.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region AbstractDBContext implementation

        /// <summary>
        /// Returns watch list entries data base connection 
        /// </summary>
        protected override System.Data.IDbConnection GetConnectionInternal()
        {
            // Lists and entries share the one settings file with the same pooled connection
            // string, so both contexts reach the same database.
            return new System.Data.SQLite.SQLiteConnection(string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=20;", GetPath()));
        }

        private static string GetPath()
        {
            // Per-user file under the user configuration folder; it must match the path in
            // WatchListsContext.
            return System.IO.Path.Combine(ApplicationService.UserConfigurationPath, "settings.s3db");
        }

        #endregion
        
        #region API

        /// <summary>
        /// Returns the entries for specified watch list.
        /// </summary>
        /// <param name="guid">Watch list identifier.</param>
        /// <returns>Watch list entries collection.</returns>
        public IEnumerable<WatchListItemEntry> GetEntries(Guid guid)
        {
            // Entries whose value is empty are left out of the loaded list.
            return Query<WatchListItemEntry>(new GetWatchListEntries(guid)).Where(e => !string.IsNullOrEmpty(e.EntryValue));
        }

        #endregion
    }
}
