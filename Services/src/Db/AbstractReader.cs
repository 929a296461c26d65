/*
 * Base class for table readers. Subclasses name the table and turn one data row into an Id and
 * item pair; this class builds a SELECT * query with an optional WHERE on the key column, runs it
 * on the one command passed in, and collects the pairs. Each read overwrites that command's
 * CommandText and closes its connection when it finishes, and Dispose disposes the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Services.Db.Interfaces;

namespace Services.Db
{
    public abstract class AbstractReader<TItem> : IReader<TItem> where TItem : IDbItem
    {
        #region Fields

        protected readonly IDbCommand _command;
        protected readonly IDbContext _context;

        #endregion

        #region Constructors

        protected AbstractReader(IDbCommand command, IDbContext context)
        {
            _command = command;
            _context = context;
        }

        #endregion

        #region Abstract Methods

        protected abstract KeyValuePair<Guid, TItem> ReadElement(IDataReader dataReader);

        protected abstract string TableName { get; }

        #endregion

        #region IReader<TItem> Members

        public TItem Read(Guid key)
        {
            // When no row matches, FirstOrDefault yields the default pair, so the result is
            // default(TItem), which is null for reference types.
            return ReadFromCondition(string.Format("{0} = {1}", KeyColumn, GetKeySql(key))).FirstOrDefault().Value;
        }

        public IEnumerable<KeyValuePair<Guid, TItem>> Read(IEnumerable<Guid> keys)
        {
            // Keys are formatted into SQL text; an empty key list returns no items without a query.
            var keySql = keys.Select(k=>GetKeySql(k)).ToArray();
            // Returning early avoids building an empty IN() clause.
            if (keySql.Length == 0)
            {
                return new List<KeyValuePair<Guid, TItem>>();
            }
            return ReadFromCondition(string.Format("{0} IN({1})", KeyColumn, string.Join(",", keySql)));
        }

        public IEnumerable<KeyValuePair<Guid, TItem>> ReadAll()
        {
            return ReadFromCondition(null);
        }

        #endregion

        #region Protected Methods

        protected virtual IEnumerable<KeyValuePair<Guid, TItem>> ReadElements(IDbCommand command)
        {
            var elements = new List<KeyValuePair<Guid, TItem>>();
            try
            {
                // Opens the connection only if needed, but the finally block closes it in every
                // case, even if it was already open.
                if(command.Connection.State != ConnectionState.Open)
                {
                    command.Connection.Open();
                }

                using (IDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        KeyValuePair<Guid, TItem> element = ReadElement(dataReader);
                        // A row whose pair equals the default pair, with a Guid.Empty key and a
                        // default item, is dropped, so ReadElement can return default to skip a
                        // row.
                        if (!element.Equals(default(KeyValuePair<Guid, TItem>)))
                        {
                            elements.Add(element);
                        }
                    }
                }
            }
            finally
            {
                command.Connection.Close();
            }
            return elements;
        }

        #endregion

        #region Private Methods

        private IEnumerable<KeyValuePair<Guid, TItem>> ReadFromCondition(string condition)
        {
            // A null or empty condition adds no WHERE clause, which is how ReadAll selects every
            // row.
            string whereCondition = string.IsNullOrEmpty(condition) ? "" : " WHERE " + condition;
            _command.CommandText = string.Format("SELECT * FROM {0}", TableName) + whereCondition;
            return ReadElements(_command);
        }

        protected string GetKeySql(Guid key)
        {
            // Key values are formatted as SQL text and placed directly into the query string.
            return DbHelpers.ToMysqlString(key);
        }

        #endregion

        #region Properties

        protected virtual string KeyColumn
        {
            // Subclasses can override the key column name, which defaults to "id".
            get { return "id"; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _command.Dispose();
        }

        #endregion
    }
}
