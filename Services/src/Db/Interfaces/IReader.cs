using System;
using System.Collections.Generic;

namespace Services.Db.Interfaces
{
    /// <summary>
    /// Reads items from db.
    /// </summary>
    /// <typeparam name="TItem">Item type.</typeparam>
    public interface IReader<TItem> where TItem : IDbItem
    {
        /// <summary>
        /// Reads an item.
        /// </summary>
        /// <param name="key">Item key.</param>
        /// <returns>Item or null if none were found under the specified id.</returns>
        TItem Read(Guid key);

        /// <summary>
        /// Reads items collection.
        /// </summary>
        /// <param name="keys">Ids of items to read.</param>
        /// <returns>Collection of items.</returns>
        IEnumerable<KeyValuePair<Guid, TItem>> Read(IEnumerable<Guid> keys);

        /// <summary>
        /// Reads all items
        /// </summary>
        /// <returns>Collection of items.</returns>
        IEnumerable<KeyValuePair<Guid, TItem>> ReadAll();
    }
}
