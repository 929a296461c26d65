/*
 * Wraps one NHibernate session over a SQLite or MySQL catalog of chain, plugin, device and related
 * definitions, and keeps per-type in-memory lists on top of it. The constructor builds the session
 * factory, which creates or updates the schema from the auto-mapped Domain types, then opens the
 * single session that every query and write shares. The Get... list methods read each entity type
 * once into _lists. The Add... methods commit through UpdateEntity and append to that list, and
 * DeleteEntity commits and removes the entity from every list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using FluentNHibernate.Cfg;
using NHibernate;
using FluentNHibernate.Cfg.Db;
using System.Data;
using System.Data.Common;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping;
using System.Reflection;
using NHibernate.Tool.hbm2ddl;

namespace Zalvetor.Physical.Chains
{
    public class ChainRepositoryService : IDisposable
    {
        public const string SQLITE_DB_CONNECTIONSTRING = "Data Source={0};Version=3;Password=<DB_PASSWORD>";

        /// <summary>
        /// Built once in the constructor; Session below is opened from it.
        /// </summary>
        private ISessionFactory _sessionFactory;
        private string _dbPath;
        /// <summary>
        /// True uses dbPath unchanged as a MySQL connection string; false treats it as a SQLite
        /// connection string and strips its Password key.
        /// </summary>
        private bool _useMySqlConfig;
        /// <summary>
        /// True drops and recreates the schema when the factory is built; false only adds what the
        /// mappings lack.
        /// </summary>
        private bool _createDb;

        /// <summary>
        /// Opened once and shared by all methods, so its first-level cache returns the same object
        /// for repeated loads of one id.
        /// </summary>
        public ISession Session { get; private set; }

        public ChainRepositoryService(string dbPath, bool useMySqlConfig, bool createDb)
        {
            _dbPath = dbPath;
            _useMySqlConfig = useMySqlConfig;
            _createDb = createDb;

            // The factory must exist before the session, and schema work runs while it is built,
            // so the database is ready when construction returns.
            _sessionFactory = BuildSessionFactory();
            Session = _sessionFactory.OpenSession();
        }

        public void Lock(Entity entity)
        {
            // The connection is opened first if it is closed, before the entity is reattached to
            // the session without being updated.
            if (Session.Connection.State == ConnectionState.Closed)
            {
                Session.Connection.Open();
            }

            Session.Lock(entity, LockMode.Read);
        }

        public IEnumerable<T> GetAllEntities<T>() where T : Entity
        {
            // ToList runs the query now, while the session is open, rather than when the result is
            // enumerated.
            return Session.Query<T>().ToList();
        }

        public long AddEntity<T>(T entity) where T : Entity
        {
            // Save assigns the identifier, so Id is set on return; unlike UpdateEntity there is no
            // transaction here.
            Session.Save(entity);
            return entity.Id;
        }

        public long UpdateEntity<T>(T entity) where T : Entity
        {
            // SaveOrUpdate inserts a transient entity or updates a persistent one, and the commit
            // flushes it.
            using (var trans = Session.BeginTransaction())
            {
                Session.SaveOrUpdate(entity);
                trans.Commit();
            }
            return entity.Id;
        }

        public PluginDefinition GetPluginByName(string name)
        {
            // Returns the first match, or null when no row has the name; the by-name lookups query
            // the database and bypass _lists.
            return Session.QueryOver<PluginDefinition>().And(c => c.Name == name).List().FirstOrDefault();
        }

        public ChainDefinition GetChainByName(string name)
        {
            return Session.QueryOver<ChainDefinition>().And(c => c.Name == name).List().FirstOrDefault();
        }

        public DeviceDefinition GetDeviceByName(string name)
        {
            return Session.QueryOver<DeviceDefinition>().And(c => c.Name == name).List().FirstOrDefault();
        }

        public IEnumerable<DeviceDefinition> GetDevicesUsingDecodingMethod(DecodingMethodDefinition decodingMethodDefinition)
        {
            // Selects devices with at least one decoding method whose definition is the given
            // entity.
            return Session.Query<DeviceDefinition>().Where(c => c.DecodingMethods.FirstOrDefault(d => d.DecodingMethodDefinition == decodingMethodDefinition) != null).ToList();
        }

        public void DeleteEntity<T>(T entity) where T : Entity
        {
            using (var trans = Session.BeginTransaction())
            {
                Session.Delete(entity);
                trans.Commit();
            }
            // Keeps the cached lists in step with the database; lists of other types hold no such
            // object, so Remove changes nothing there.
            foreach (System.Collections.IList list in _lists.Values)
            {
                list.Remove(entity);
            }
        }

        /// <summary>
        /// Each Get...() list is read once and then kept: records added to it (or through the Add...
        /// methods) are found by later lookups, and deleted ones leave it.
        /// </summary>
        private readonly Dictionary<Type, System.Collections.IList> _lists = new Dictionary<Type, System.Collections.IList>();

        /// <summary>
        /// The first call for T queries all rows and caches the list under typeof(T). Later calls
        /// return that same object, so a caller's changes to it stay in the cache. Example: calling
        /// GetChains() twice queries the database once.
        /// </summary>
        private IList<T> GetList<T>() where T : Entity
        {
            System.Collections.IList list;
            if (!_lists.TryGetValue(typeof(T), out list))
            {
                list = GetAllEntities<T>().ToList();
                _lists[typeof(T)] = list;
            }
            return (IList<T>)list;
        }

        private long AddToList<T>(T entity) where T : Entity
        {
            // Committed first so the entity has its Id. Entity does not override Equals, so
            // Contains compares references and stops a second Add of the same object.
            long id = UpdateEntity(entity);
            if (!GetList<T>().Contains(entity))
            {
                GetList<T>().Add(entity);
            }
            return id;
        }

        public IList<ChainDefinition> GetChains() { return GetList<ChainDefinition>(); }

        public IList<PluginDefinition> GetPlugins() { return GetList<PluginDefinition>(); }

        public IList<DeviceDefinition> GetDevices() { return GetList<DeviceDefinition>(); }

        public IList<DecodingMethodDefinition> GetDecodingMethods() { return GetList<DecodingMethodDefinition>(); }

        public IList<ExtractionMethodDefinition> GetExtractionMethodDefinitions() { return GetList<ExtractionMethodDefinition>(); }

        public IList<MetaDataDefinition> GetMetaDataDefinitions() { return GetList<MetaDataDefinition>(); }

        public IList<SupportedApplicationDefinition> GetSupportedApplicationDefinitions() { return GetList<SupportedApplicationDefinition>(); }

        public IList<SupportedPhoneFeatureDefinition> GetSupportedPhoneFeatureDefinitions() { return GetList<SupportedPhoneFeatureDefinition>(); }

        /// <summary>
        /// Only the first version row is used; returns null when there is none.
        /// </summary>
        public PluginsVersionDefinition GetVersionDefinition() { return GetList<PluginsVersionDefinition>().FirstOrDefault(); }

        /// <summary>
        /// Searches the cached chain list, not the database, so an id absent from that list gives
        /// null.
        /// </summary>
        public ChainDefinition GetChain(long id) { return GetChains().FirstOrDefault(c => c.Id == id); }

        public long AddChainDefinition(ChainDefinition chain) { return AddToList(chain); }

        public long AddPluginDefinition(PluginDefinition plugin) { return AddToList(plugin); }

        public long AddDeviceDefinition(DeviceDefinition device) { return AddToList(device); }

        public long AddDecodingMethod(DecodingMethodDefinition decodingMethod) { return AddToList(decodingMethod); }

        public void DeletePluginDefinition(PluginDefinition plugin) { DeleteEntity(plugin); }

        public IEnumerable<DeviceDefinition> DevicesUsingChain(ChainDefinition chain)
        {
            // Filters in memory over the cached devices and skips decoding methods with no
            // definition. A device matches when any of its methods' definitions links to the given
            // chain.
            return GetDevices().Where(d => d.DecodingMethods.Any(m => m.DecodingMethodDefinition != null &&
                m.DecodingMethodDefinition.Chains.Any(c => c.ChainDefinition == chain))).ToList();
        }

        public IEnumerable<ChainDefinition> GetChainsUsingPlugin(PluginDefinition plugin) { return plugin.GetHoldingChains().ToList(); }

        public IEnumerable<ChainDefinition> GetChainsUsingChain(ChainDefinition chain) { return chain.GetHoldingChains().ToList(); }

        public T GetEntity<T>(long entityId) where T : Entity
        {
            var result = default(T);
            // Load returns a proxy without querying, so a missing id surfaces only when the proxy
            // is first used.
            result = Session.Load<T>(entityId);
            return result;
        }

        public ISessionFactory BuildSessionFactory()
        {
            ISessionFactory returnValue;

            // Built before the branch because both configurations map the same model.
            var model = CreateMappings();

            FluentConfiguration databaseConfiguration;

            if (_useMySqlConfig)
            {
                databaseConfiguration = Fluently.Configure().Database(
                    MySQLConfiguration.Standard
                    .ConnectionString(_dbPath)
                );
            }
            else
            {
                databaseConfiguration = Fluently.Configure().Database(
                    SQLiteConfiguration.Standard
                    .ConnectionString(WithoutPassword(_dbPath))                    
                );
            }

            // The maps join-fetch several bags of one entity, which NHibernate refuses ("Cannot
            // simultaneously fetch multiple bags"); with no join depth those collections load by
            // their own selects instead.
            databaseConfiguration.ExposeConfiguration(c => c.SetProperty(NHibernate.Cfg.Environment.MaxFetchDepth, "0"));

            // Both branches add the same mappings and release mode; they differ only in schema
            // handling.
            if (_createDb)
            {
                returnValue = databaseConfiguration
                    .Mappings(m =>
                        {
                            m.AutoMappings.Add(model);
                        }                        
                    )
                    .ExposeConfiguration(c =>
                    {
                        // on_close keeps one connection per session until Close, which Dispose
                        // calls.
                        c.Properties.Add("connection.release_mode", "on_close");
                    })
                    .ExposeConfiguration(config => BuildSchema(config))
                    .BuildSessionFactory();
            }
            else
            {
                returnValue = databaseConfiguration
                    .Mappings(m =>
                        {
                            m.AutoMappings.Add(model);
                        }
                    )
                    .ExposeConfiguration(c =>
                    {
                        c.Properties.Add("connection.release_mode", "on_close");
                    })
                    .ExposeConfiguration(config => UpdateSchema(config))
                    .BuildSessionFactory();
            }

            return returnValue;
        }

        /// <summary>
        /// The catalog password in the connection strings is scrubbed, and the SQLite provider here
        /// (System.Data.SQLite on the system's sqlite3) has no encryption, so the Password key is
        /// dropped: catalogs are opened without one.
        /// </summary>
        private static string WithoutPassword(string connectionString)
        {
            // Parsing into key/value pairs lets Remove drop Password whatever its position or
            // case, while other keys are kept.
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            builder.Remove("Password");
            return builder.ConnectionString;
        }

        private static AutoPersistenceModel CreateMappings()
        {
            // GetCallingAssembly is this assembly here, because BuildSessionFactory calls this
            // method. Every non-abstract type in the Domain namespace is mapped, with override
            // classes taken from this assembly; Entity is abstract and is not mapped itself.
            var m = AutoMap
                .Assembly(Assembly.GetCallingAssembly())
                .Where(t => t.Namespace == "Zalvetor.Physical.Chains.Domain" && t.IsAbstract == false)
                .UseOverridesFromAssemblyOf<Zalvetor.Physical.Chains.ChainRepositoryService>();

            return m;
        }

        private static void BuildSchema(NHibernate.Cfg.Configuration config)
        {
            var export = new SchemaExport(config);
            // Create(false, true) prints no script and runs drop-and-create against the database,
            // so existing data is lost.
            export.Create(false, true);
        }

        private static void UpdateSchema(NHibernate.Cfg.Configuration config)
        {
            var update = new SchemaUpdate(config);
            // Execute(false, true) prints no script and applies only additions, so existing tables
            // and rows remain.
            update.Execute(false, true);
        }

        public void Dispose()
        {
            // Closes only the session; the factory stays open.
            Session.Close();
        }
    }
}
