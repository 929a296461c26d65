using System;
using System.Collections.Generic;
using System.Data;
using Services.Db.Interfaces;

namespace Services.Db
{
    /// <summary>
    /// One connection and one transaction of a context: writes and deletes go through it, and
    /// nothing is kept unless Commit is called before Dispose.
    /// </summary>
    public class DbTransaction : IDisposable
    {
        private readonly AbstractDbContext _context;
        private readonly IDbConnection _connection;
        private readonly IDbTransaction _transaction;

        public DbTransaction(AbstractDbContext context)
        {
            _context = context;
            _connection = context.GetConnection();
            _connection.Open();
            _transaction = _connection.BeginTransaction();
        }

        public void Write<TItem>(TItem item) where TItem : IDbItem
        {
            _context.Write(_transaction, item);
        }

        public void Write<TItem>(IEnumerable<TItem> items) where TItem : IDbItem
        {
            _context.Write(_transaction, items);
        }

        /// <summary>
        /// Deletes the items that the query finds, inside this transaction.
        /// </summary>
        public void Delete<TItem>(IQuery query) where TItem : IDbItem
        {
            _context.Delete<TItem>(_transaction, query);
        }

        public void Commit()
        {
            _transaction.Commit();
        }

        /// <summary>
        /// An uncommitted transaction is rolled back here.
        /// </summary>
        public void Dispose()
        {
            _transaction.Dispose();
            _connection.Close();
            _connection.Dispose();
        }
    }
}
