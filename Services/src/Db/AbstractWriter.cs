using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Services.Db.Interfaces;

namespace Services.Db
{
    /// <summary>
    /// Writes items of one table through the command it is given, which carries the caller's
    /// transaction. Each parameter names its column: "@Name" is written to column Name.
    /// </summary>
    public abstract class AbstractWriter<TItem> : IWriter where TItem : IDbItem
    {
        #region Fields

        protected readonly IDbCommand _command;
        protected readonly IDbContext _context;

        #endregion

        #region Constructors

        protected AbstractWriter(IDbCommand command, IDbContext context)
        {
            _command = command;
            _context = context;
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// The column values of one item; idx is its position among the items written together.
        /// </summary>
        protected abstract IEnumerable<IDbDataParameter> GetParameters(TItem item, int idx);

        protected abstract string TableName { get; }

        #endregion

        #region Properties

        /// <summary>
        /// When true, the row with the item's key is deleted before the item is inserted, so a
        /// write replaces it.
        /// </summary>
        protected virtual bool DeleteOnInsert
        {
            get { return true; }
        }

        protected virtual string KeyColumn
        {
            get { return "id"; }
        }

        #endregion

        #region Protected Methods

        protected virtual Guid GetKeyForItem(TItem item)
        {
            return item.Id;
        }

        /// <summary>
        /// A null value is written as NULL.
        /// </summary>
        protected IDbDataParameter GetParameter(string name, object value)
        {
            IDbDataParameter parameter = _command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }

        #endregion

        #region IWriter Members

        public void Write(object item)
        {
            Write(new[] { (TItem)item });
        }

        public void Write(IEnumerable items)
        {
            int idx = 0;
            foreach (TItem item in items)
            {
                if (DeleteOnInsert)
                {
                    DeleteFromIds(new[] { GetKeyForItem(item) });
                }

                List<IDbDataParameter> parameters = GetParameters(item, idx++).ToList();
                _command.Parameters.Clear();
                foreach (IDbDataParameter parameter in parameters)
                {
                    _command.Parameters.Add(parameter);
                }

                _command.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                    TableName,
                    string.Join(",", parameters.Select(p => p.ParameterName.TrimStart('@')).ToArray()),
                    string.Join(",", parameters.Select(p => p.ParameterName).ToArray()));
                _command.ExecuteNonQuery();
            }
        }

        public void Delete(object item)
        {
            DeleteFromIds(new[] { GetKeyForItem((TItem)item) });
        }

        public void Delete(IEnumerable items)
        {
            DeleteFromIds(items.Cast<TItem>().Select(GetKeyForItem).ToList());
        }

        public void DeleteFromIds(IEnumerable<Guid> ids)
        {
            _command.CommandText = string.Format("DELETE FROM {0} WHERE {1} = @key", TableName, KeyColumn);
            foreach (Guid id in ids)
            {
                _command.Parameters.Clear();
                _command.Parameters.Add(GetParameter("@key", id.ToByteArray()));
                _command.ExecuteNonQuery();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes only the command; the transaction and its connection belong to the caller.
        /// </summary>
        public void Dispose()
        {
            _command.Dispose();
        }

        #endregion
    }
}
