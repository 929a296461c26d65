using System;
using System.Collections.Generic;

namespace Services.Db.Interfaces
{
    /// <summary>
    /// Parent interface of all db contexts.
    /// </summary>
    public interface IDbContext : IDbContextWriter, IDisposable
    {
        #region API

        /// <summary>
        /// Gets db item reader from internal reader pool and reads data from it. 
        /// </summary>
        /// <typeparam name="TItem">Concrete item type.</typeparam>
        /// <param name="key">Item key.</param>
        /// <returns>Concrete item instance.</returns>
        TItem Read<TItem>(Guid key) where TItem : IDbItem;

        /// <summary>
        /// Gets db item reader from internal reader pool and reads data from it. 
        /// </summary>
        /// <typeparam name="TItem">Concrete item type.</typeparam>
        /// <param name="keys">Items keys.</param>
        /// <returns>Collection of concrete item instances.</returns>
        IEnumerable<TItem> Read<TItem>(IEnumerable<Guid> keys) where TItem: IDbItem;

        /// <summary>
        /// Gets db item reader from internal reader pool and reads all existing data from it. 
        /// </summary>
        /// <typeparam name="TItem">Concrete item type.</typeparam>
        /// <returns>Collection of all concrete item instances.</returns>
        IEnumerable<TItem> Read<TItem>() where TItem : IDbItem;

        /// <summary>
        /// Executes query and returns collection of items ids received. 
        /// </summary>
        IEnumerable<TItem> Query<TItem>(IQuery query) where TItem: IDbItem;

        #endregion
    }
}
