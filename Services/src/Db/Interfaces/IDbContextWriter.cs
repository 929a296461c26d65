using System;
using System.Collections.Generic;

namespace Services.Db.Interfaces
{
    /// <summary>
    /// Methods for saving a db items.
    /// </summary>
    public interface IDbContextWriter: IDisposable
    {
        #region API

        /// <summary>
        /// Writes db item implicitly in a new connection. All operation will be under one transaction.
        /// </summary>
        /// <typeparam name="TItem">Concrete item type.</typeparam>
        /// <param name="item">Db item</param>
        void Write<TItem>(TItem item) where TItem : IDbItem;

        /// <summary>
        /// Writes db items collection implicitly in one connection and one transaction.
        /// </summary>
        /// <typeparam name="TItem">Concrete items type.</typeparam>
        /// <param name="items">Collection of db items</param>
        void Write<TItem>(IEnumerable<TItem> items) where TItem : IDbItem;

        /// <summary>
        /// Deletes db item implicitly in a new connection. All operation will be under one transaction.
        /// </summary>
        /// <typeparam name="TItem">Concrete item type.</typeparam>
        /// <param name="items">Db item</param>
        void Delete<TItem>(IEnumerable<TItem> items) where TItem : IDbItem;

        /// <summary>
        /// Deletes db item implicitly in a new connection. All operation will be under one transaction.
        /// </summary>
        /// <typeparam name="TItem">Concrete item type.</typeparam>
        /// <param name="item">Db item</param>
        void Delete<TItem>(TItem item) where TItem : IDbItem;

        /// <summary>
        /// Deletes db items implicitly in a new connection. All operation will be under one transaction.
        /// </summary>
        /// <typeparam name="TItem">Concrete item type.</typeparam>
        /// <param name="ids">Items ids</param>
        void Delete<TItem>(IEnumerable<Guid> ids) where TItem : IDbItem;

        /// <summary>
        /// Executes given query in a new connection. All operation will be under one transaction.
        /// </summary>
        /// <param name="query"> Query to execute</param>
        void Delete<TItem>(IQuery query) where TItem : IDbItem;

        #endregion
    }
}
