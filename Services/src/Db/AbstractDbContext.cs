/*
 * Serves as the base for database contexts. Subclasses supply connections and register reader and
 * writer types for each item type; this class handles transactions, writer and reader creation,
 * and a read cache keyed by Guid. Each public Write or Delete opens a connection, begins a
 * transaction, calls the internal overload that takes that transaction, and commits. Each internal
 * overload creates a writer, calls it once and disposes it, so callers holding a transaction can
 * batch several operations in it. Reads check the cache first and fall back to a reader built on a
 * freshly opened connection. Every connection handed out is tracked so Dispose can close any still
 * open.
 */
using System.Data;
using Services.Db.Interfaces;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Services.Db
{
    public abstract class AbstractDbContext : IDbContext, IDbContextWriter, IDisposable
    {
        protected AbstractDbContext() {}

        /// <summary>
        /// A single Guid-keyed store shared by all item types. Write and Delete never update it,
        /// and this class never removes entries from it.
        /// </summary>
        private readonly StupidCache _cache = new StupidCache();
        
        /// <summary>
        /// Every connection from GetConnection is added here, including ones later disposed by
        /// using blocks, so the set grows for the life of the context.
        /// </summary>
        private readonly HashSet<IDbConnection> _connections = new HashSet<IDbConnection>();
        
        /// <summary>
        /// Each map goes from a registered item type to a reader or writer type. GetType picks an
        /// entry whose key is assignable from the requested type.
        /// </summary>
        private readonly Dictionary<Type,Type> _readers = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Type> _writers = new Dictionary<Type, Type>();

        protected abstract IDbConnection GetConnectionInternal();

        /// <summary>
        /// When true, GetWriter throws, so every Write and Delete fails.
        /// </summary>
        public bool ReadOnly { get; protected set; }

        public DbTransaction GetTransaction()
        {
            return new DbTransaction(this);
        }

        public IDbConnection GetConnection()
        {
            var connection = GetConnectionInternal();
            
            _connections.Add(connection);
            
            return connection;
        }

        /// <summary>
        /// Only connections that are still open are closed and disposed. This covers the reader
        /// connections that GetReader opens and never closes.
        /// </summary>
        public void Dispose()
        {
            foreach (var connection in _connections)
            {
                if (!IsClosed(connection))
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// A connection that a using block has already disposed is closed; System.Data.SQLite
        /// throws when the State of a disposed connection is read.
        /// </summary>
        private static bool IsClosed(IDbConnection connection)
        {
            try
            {
                return connection.State == ConnectionState.Closed;
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        public virtual void Write<TItem>(TItem item) where TItem : IDbItem
        {
            using(var connection = GetConnection())
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    Write(transaction, item);
                    transaction.Commit();
                }
                connection.Close();
            }
        }

        /// <summary>
        /// A new writer is made for each call and disposed right after it. Because it takes a
        /// transaction, several writes can commit together.
        /// </summary>
        internal void Write<TItem>(IDbTransaction transaction, TItem item) where TItem : IDbItem
        {
            var writer = GetWriter<TItem>(transaction);
            writer.Write(item);
            writer.Dispose();
        }

        public void Write<TItem>(IEnumerable<TItem> items) where TItem : IDbItem
        {
            // An empty sequence returns without opening a connection. A lazy sequence is
            // enumerated once here and again by the writer.
            if(!items.Any()) return;

            using (var connection = GetConnection())
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    Write(transaction, items);
                    transaction.Commit();
                }
            }
        }

        internal void Write<TItem>(IDbTransaction transaction, IEnumerable<TItem> items) where TItem : IDbItem
        {
            var writer = GetWriter<TItem>(transaction);
            writer.Write(items);
            writer.Dispose(); 
        }

        public void Delete<TItem>(IEnumerable<TItem> items) where TItem : IDbItem
        {
            if (!items.Any())
                return;

            using(var connection = GetConnection())
            {
                connection.Open();
                using(var transaction = connection.BeginTransaction())
                {
                    Delete(transaction, items);
                    transaction.Commit();
                }
            }
        }

        internal void Delete<TItem>(IDbTransaction transaction, IEnumerable<TItem> items) where TItem : IDbItem
        {
            var writer = GetWriter<TItem>(transaction);
            writer.Delete(items);
            writer.Dispose();
        }

        public void Delete<TItem>(TItem item) where TItem : IDbItem
        {
            using(var connection = GetConnection())
            {
                connection.Open();
                using(var transaction = connection.BeginTransaction())
                {
                    Delete(transaction, item);
                    transaction.Commit();
                }
            }
        }

        internal void Delete<TItem>(IDbTransaction transaction, TItem item) where TItem : IDbItem
        {
            var writer = GetWriter<TItem>(transaction);
            writer.Delete(item);
            writer.Dispose();
        }

        /// <summary>
        /// An empty id list returns early, as with the item list overload.
        /// </summary>
        public void Delete<TItem>(IEnumerable<Guid> ids) where TItem : IDbItem
        {
            if (!ids.Any())
                return;

            using(var connection = GetConnection())
            {
                connection.Open();
                using(var transaction = connection.BeginTransaction())
                {
                    Delete<TItem>(transaction, ids);
                    transaction.Commit();
                }
            }
        }

        internal void Delete<TItem>(IDbTransaction transaction, IEnumerable<Guid> ids) where TItem : IDbItem
        {
            var writer = GetWriter<TItem>(transaction);
            writer.DeleteFromIds(ids);
            writer.Dispose();
        }

        // query deletions

        public void Delete<TItem>(IQuery query) where TItem : IDbItem
        {
            using (var connection = GetConnection())
            {
                connection.Open();
                Delete<TItem>(query.Query(connection.CreateCommand()));
            }
        }

        internal void Delete<TItem>(IDbTransaction transaction, IQuery query) where TItem : IDbItem
        {
            // The query command is enlisted in the caller's transaction, so the id lookup and the
            // deletion share it.
            var command = transaction.Connection.CreateCommand();
            command.Transaction = transaction;
            Delete<TItem>(transaction, query.Query(command));
        }

        // read items

        public TItem Read<TItem>(Guid key) where TItem : IDbItem
        {
            // A cached default value counts as a miss, so a key whose read came back null is read
            // again every time.
            var item = _cache.Get<TItem>(key);
            if(!Equals(item, default(TItem))) return item;

            // GetReader opens a connection that stays open until Dispose.
            item = GetReader<TItem>().Read(key);
            
            _cache.Set(key, item);
            
            return item;
        }

        public IEnumerable<TItem> Read<TItem>(IEnumerable<Guid> keys) where TItem : IDbItem
        {
            if(!keys.Any())
                 return new TItem[0];

            // Collects the keys the cache could not supply, so the reader is asked for only those.
            var missed = new HashSet<Guid>();
            var results = new Dictionary<Guid, TItem>();
            
            foreach (var pair in _cache.Get<TItem>(keys, missed))
            {
                results[pair.Key] = pair.Value;
            }

            if (missed.Any())
            {
                var reader = GetReader<TItem>();
                foreach (var pair in reader.Read(missed))
                {
                    _cache.Set(pair.Key, pair.Value);
                    results[pair.Key] = pair.Value;
                }
            }

            // Results keep the order of keys, and keys found in neither cache nor reader are
            // dropped. Example: keys [a, b, a] with b missing yield [itemA, itemA].
            return keys.Where(results.ContainsKey).Select(key => results[key]).ToList();
        }

        /// <summary>
        /// This is an iterator, so nothing is read until it is enumerated. The Measure scope spans
        /// the whole enumeration, and the cache fills as items are yielded.
        /// </summary>
        public IEnumerable<TItem> Read<TItem>() where TItem : IDbItem
        {
            using (new Measure(string.Format("read {0}", typeof(TItem))))
            {
                var results = GetReader<TItem>().ReadAll();
            
                foreach (var pair in results)
                {
                    _cache.Set(pair.Key, pair.Value);
                    yield return pair.Value;
                }
            }
        }
        
        public IEnumerable<TItem> Query<TItem>(IQuery query) where TItem : IDbItem
        {
            using (new Measure(query.GetType().ToString()))
            {
                using (var connection = GetConnection())
                {
                    connection.Open();
                    // The key-list Read runs eagerly and ends in ToList, so the query result is
                    // consumed while this connection is still open.
                    return Read<TItem>(query.Query(connection.CreateCommand()));
                }
            }
        }

        public IEnumerable<Guid> AbstractQuery(AbstractQuery query)
        {
            using (new Measure(query.GetType().ToString()))
            {
                using (var connection = GetConnection())
                {
                    connection.Open();
                    // ToList consumes the ids before the connection is disposed.
                    return query.Query(connection.CreateCommand()).ToList();
                }
            }
        }


        public void ReadSql(string sql, Action<IDataRecord> recordFunc)
        {
            using (var connection = GetConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The record is valid only during the callback, because the reader
                            // advances and is disposed afterwards.
                            recordFunc(reader);
                        }
                    }
                }
            }
        }
        
        internal IWriter GetWriter<TItem>(IDbTransaction transaction) where TItem : IDbItem
        {
            // The ReadOnly check runs before any command is created.
            if (ReadOnly) throw new ApplicationException("Can't write to DB in a readonly mode!");

            var command = transaction.Connection.CreateCommand();
            command.Transaction = transaction;
            
            // The registered writer type needs a constructor accepting the command and this
            // context; otherwise Activator throws.
            return (IWriter) Activator.CreateInstance(GetType<TItem>(_writers), command, this);
        }

        protected Type GetType<TItem>(Dictionary<Type, Type> dictionary)
        {
            // Example: with Config registered, a request for Config or any subclass of it finds
            // that entry. If several keys match, the first in dictionary enumeration order wins.
            var match = dictionary.FirstOrDefault(kv => kv.Key.IsAssignableFrom(typeof(TItem)));
            // A real match always has a non-null key, so only a failed search equals the default
            // pair and throws.
            if (Equals(match, default(KeyValuePair<Type, Type>))) throw new ArgumentException(string.Format("Can't find proper item for the type {0}", typeof(TItem)));

            return match.Value;
        }
        
        protected virtual IReader<TItem> GetReader<TItem>() where TItem : IDbItem
        {
            // The connection is opened here and not closed by this method; it is tracked for
            // Dispose.
            var connection = GetConnection();
            connection.Open();
            
            var reader = (IReader<TItem>)Activator.CreateInstance(GetType<TItem>(_readers), connection.CreateCommand(), this);

            return reader;
        }
        
        protected void RegisterReader(Type reader, Type targetType)
        {
            // Registering the same target type again replaces the earlier reader.
            _readers[targetType] = reader;
        }

        protected void RegisterWriter(Type writer, Type targetType)
        {
            _writers[targetType] = writer;
        }

        #region Nested type: StupidCache

        /// <summary>
        /// Stores values as object and casts on Get. Reading a key cached under a different type
        /// throws InvalidCastException.
        /// </summary>
        class StupidCache
        {
            private Dictionary<Guid, object> _cache = new Dictionary<Guid, object>();
            public TValue Get<TValue>(Guid key)
            {
                object value;
                if (_cache.TryGetValue(key, out value))
                {
                    return (TValue)value;
                }

                return default(TValue);
            }

            public Dictionary<Guid, TValue> Get<TValue>(IEnumerable<Guid> keys, HashSet<Guid> missed)
            {
                var results = new Dictionary<Guid, TValue>();

                foreach (var key in keys)
                {
                    var value = Get<TValue>(key);
                    // A cached default value is reported as missed, the same as an absent key.
                    if (!Equals(value, default(TValue)))
                    {
                        results[key] = value;
                    }
                    else
                    {
                        missed.Add(key);
                    }
                }

                return results;
            }

            public void Set<TValue>(Guid key, TValue value)
            {
                // This overwrites any value already held under the key, whatever its type.
                _cache[key] = value;
            }

        }

        #endregion
    }
}
