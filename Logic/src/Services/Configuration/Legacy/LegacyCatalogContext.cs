using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Logic.ChainPlugins;
using Logic.Chains;
using Services.Db;

namespace Logic.Services.Configuration.Legacy
{
    /// <summary>
    /// A catalog of the older format, read only: its "chainelements" table holds each plugin and
    /// chain as (encrypted) XML, read by ChainElementReader. It is read when no catalog of the
    /// current format can be merged, to carry the user's own plugins and chains over.
    /// </summary>
    public class LegacyCatalogContext : AbstractDbContext
    {
        private readonly string _dbPath;

        public LegacyCatalogContext(string dbPath)
        {
            _dbPath = dbPath;
            ReadOnly = true;
            RegisterReader(typeof(ChainElementReader), typeof(IChainElement));
        }

        protected override IDbConnection GetConnectionInternal()
        {
            return new System.Data.SQLite.SQLiteConnection(string.Format("Data Source={0};Version=3;Read Only=True;", _dbPath));
        }

        /// <summary>
        /// The older format keeps no use time, so LastUsed is the time the file was last written;
        /// Version is not known.
        /// </summary>
        public CatalogMetaData MetaData
        {
            get { return new CatalogMetaData { LastUsed = File.GetLastWriteTime(_dbPath) }; }
        }

        public IEnumerable<PluginDef> GetPlugins()
        {
            return Read<IChainElement>().OfType<PluginDef>().ToList();
        }

        public IEnumerable<ChainDef> GetChains()
        {
            return Read<IChainElement>().OfType<ChainDef>().ToList();
        }
    }
}
