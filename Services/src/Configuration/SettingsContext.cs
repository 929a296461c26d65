/*
 * Provides the SQLite settings store, kept in settings.s3db under the user configuration path.
 * Config items are read and written through ConfigReader and ConfigWriter. A constructor that
 * finds the file missing or empty creates the settings table and its Section index. A static flag
 * lets later instances skip that check once it has succeeded. GetConfigSection returns the Config
 * items of one section through the base Query.
 */
namespace Services.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;


    using Services.Application;
    using Services.Configuration.Readers;
    using Services.Configuration.Writers;
    using Services.Db;
    using Services.Db.Queries;


    public class SettingsContext : AbstractDbContext
    {
        /// <summary>
        /// The flag is static, so it is shared by all instances. It is set once a non-empty file is
        /// seen or the tables exist.
        /// </summary>
        static bool _isInitialized;

        public SettingsContext()
        {
            // Registration is repeated for every instance because the base class keeps its reader
            // and writer maps per instance. It also runs before the early return below.
            RegisterReader(typeof (ConfigReader), typeof (Config));
            RegisterWriter(typeof(ConfigWriter), typeof(Config));

            if(_isInitialized)
            {
                return;
            }
            
            // When the file is missing or zero-length, CreateTables opens a connection; SQLite
            // creates the file on open.
            if(IsEmpty())
            {
                try
                {
                    CreateTables();
                }
                catch(Exception)
                {
                    // If creating the tables fails, the settings file is deleted
                    // and creation retried once; a second failure is not caught.
                    if(File.Exists(GetPath()))
                    {
                        File.Delete(GetPath());
                    }
                
                    CreateTables();
                }
            }
            else
            {
                _isInitialized = true;
            }
        }

        void CreateTables()
        {
            using(var connection = GetConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table'";
                    // If any table already exists, creation is skipped. This prevents a second
                    // CREATE TABLE from throwing and the catch path from deleting the file.
                    if ((Int64)command.ExecuteScalar() > 0)
                    {
                        _isInitialized = true;
                        return;
                    }

                    command.CommandText =
                        @"CREATE TABLE [settings] (
[id] BLOB NOT NULL PRIMARY KEY,
[Section] TEXT NOT NULL,
[ElementKey] TEXT NOT NULL,
[ElementValue] TEXT NOT NULL,
[ConfigletId] BLOB NOT NULL,
[ConfigOrder] INTEGER NULL);";
                    
                    command.ExecuteNonQuery();
                                       
                    // Indexes Section so that the rows belonging to one section can be found
                    // without scanning the whole table.
                    command.CommandText = "CREATE INDEX [settings_SectionsIndex] ON [settings]([Section]);";
                    command.ExecuteNonQuery();
                }
            }

            _isInitialized = true;
        }

        private bool IsEmpty()
        {
            var info = new FileInfo(GetPath());
            
            return !info.Exists || info.Length == 0;
        }

        protected override IDbConnection GetConnectionInternal()
        {
            // Pooled connections are capped at 20 for this connection string. Dispose in the base
            // class closes the connections this context handed out.
            return new SQLiteConnection(string.Format(@"Data Source={0};Version=3;Pooling=True;Max Pool Size=20;", GetPath()));
        }

        public static string GetPath()
        {
            return Path.Combine(ApplicationService.UserConfigurationPath, "settings.s3db");
        }

        public IEnumerable<Config> GetConfigSection(string name)
        {
            return Query<Config>(new GetConfigSection(name));
        }
    }
}
