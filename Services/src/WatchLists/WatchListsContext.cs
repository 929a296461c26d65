/*
 * Database context for watch list header rows in settings.s3db, a SQLite file under the user
 * configuration path that EntriesContext also uses. Each construction registers WatchListReader
 * and WatchListWriter for WatchListItem. Only the first construction in the process checks for the
 * watchlists table and creates it, together with an index on KeyToFind; a static flag skips the
 * check afterwards. GetWatchList and GetAllWatchLists run id queries through the base context,
 * which returns items built by the registered reader.
 */
using System;
using System.Collections.Generic;
using Zalvetor.Logger;
using Services.Application;
using Services.Db;
using Services.Db.Interfaces;
using Services.WatchLists.Queries;
using System.Data;

namespace Services.WatchLists
{
    /// <summary>
    /// Watch List item context
    /// </summary>
    public class WatchListsContext : AbstractDbContext
    {
        #region Constants

        /// <summary>
        /// Static, so it is shared by every instance. It is set even when table creation fails,
        /// because CreateTableIfNotExists catches its own errors, so later constructions do not
        /// retry.
        /// </summary>
        private static bool _isInitialized;

        #endregion

        #region Constructor(s)

        public WatchListsContext()
        {
            // Registration happens on every construction, before the early return, so each
            // instance can read and write even when the table check is skipped.
            RegisterReader(typeof(WatchListReader), typeof(WatchListItem));
            RegisterWriter(typeof(WatchListWriter), typeof(WatchListItem));

            if (_isInitialized)
                return;
            
            CreateTableIfNotExists();
            _isInitialized = true;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Create watchlist table in the settings database.
        /// Set index in creation time.
        /// </summary>
        private void CreateTableIfNotExists()
        {
            using (var connection = GetConnection())
            {
                connection.Open();
                // This initial value only reaches the log message if the count query throws before
                // assigning a result.
                var tables = 666;
                using (var command = connection.CreateCommand())
                {
                    try
                    {
                        command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='watchlists'";
                        // SQLite returns COUNT(*) as a 64-bit integer, which Convert narrows to
                        // int; zero means the table is missing.
                        tables = Convert.ToInt32(command.ExecuteScalar());
                        if (tables == 0)
                        {
                            command.CommandText = 
                            @"CREATE TABLE [watchlists] (
                                        [id] BLOB NOT NULL PRIMARY KEY,
                                        [WatchListGuid] BLOB NOT NULL,
                                        [KeyToFind] TEXT NOT NULL,   
                                        [UniqueName] TEXT NULL,
                                        [CreationDate] TEXT NOT NULL,
                                        [ModifiedDate] TEXT NULL,                                      
                                        [SelectedViewTags] TEXT NOT NULL,
                                        [IsLoadedAutomatic] TEXT NOT NULL,
                                        [SelectedToRun] TEXT NOT NULL,
                                        [Description] TEXT NULL);";

                            command.ExecuteNonQuery();                           
                  
                            // The KeyToFind index serves GetWatchList, which filters on that
                            // column by Guid string.
                            command.CommandText =   "CREATE INDEX [watchlists_KeyToFind] ON [watchlists]([KeyToFind]);";
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged with the stack trace and the table count, then
                        // swallowed, so construction always completes.
                        LoggerService.WriteError("'watchlist' table creation failed: {0}\n count tables 'watchlists': {1} ", ex.StackTrace, tables);
                    }
                }
            }
        }

        #endregion

        #region AbstractDBContext implementation

        /// <summary>
        /// Returns watch list data base connection 
        /// </summary>
        protected override IDbConnection GetConnectionInternal()
        {
            // A new pooled connection is returned, with up to 20 per pool; the connection string
            // matches EntriesContext, so both contexts share one pool for the file.
            return new System.Data.SQLite.SQLiteConnection(string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=20;", GetPath()));
        }

        private static string GetPath()
        {
            return System.IO.Path.Combine(ApplicationService.UserConfigurationPath, "settings.s3db");
        }

        #endregion

        #region API

        /// <summary>
        /// Returns the watch list specified by the identifier.
        /// </summary>
        /// <param name="guid">Watch list identifier.</param>
        /// <returns>Watch list object.</returns>
        public IEnumerable<WatchListItem> GetWatchList(Guid guid)
        {
            // Zero or more items may match one Guid; LoadByGuid takes the first.
            return Query<WatchListItem>(new GetWatchList(guid));
        }

        public IEnumerable<WatchListItem> GetAllWatchLists()
        {
            // Returns every header row; Entries is left unset on each item.
            return Query<WatchListItem>(new GetAllWatchLists());
        }


        #endregion
    }
}
