/*
 * Turns one watchlists row into a WatchListItem keyed by its Id. WatchListsContext registers this
 * class as the reader for WatchListItem, so items returned by that context's Query and Read calls
 * are built through ReadElement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Services.Db;
using Services.Db.Interfaces;
using System.Security;

namespace Services.WatchLists
{
	/// <summary>
	/// Watch List item reader class
	/// </summary>
	public class WatchListReader: AbstractReader<WatchListItem>
    {
        #region Constructor(s)

        /// <summary>
        /// Watch List item reader constructor
        /// </summary>
        public WatchListReader(IDbCommand command, IDbContext context)
            : base(command, context)
        { }

        #endregion

        #region AbstractReader implementation

        /// <summary>
        /// Method for reading watch list item 
        /// </summary>
        protected override KeyValuePair<Guid, WatchListItem> ReadElement(IDataReader dataReader)
        {
            // Columns match those WatchListsContext creates; Name comes from UniqueName, and
            // KeyToFind is not read because it only repeats WatchListGuid as text. Entries is left
            // unset here; WatchListsService fills it from the entries table afterwards.
            var item = new WatchListItem
                           {
                               Id = DbHelpers.GetGuid(dataReader, "Id"),
                               WatchListGuid = DbHelpers.GetGuid(dataReader, "WatchListGuid"),
                               Name = DbHelpers.GetString(dataReader, "UniqueName"),
                               CreationDate = DbHelpers.GetString(dataReader, "CreationDate"),
                               ModifiedDate = DbHelpers.GetString(dataReader, "ModifiedDate"),
                               SelectedViewTags = DbHelpers.GetString(dataReader, "SelectedViewTags"),
                               IsLoadedAutomatic = DbHelpers.GetString(dataReader, "IsLoadedAutomatic"),
                               SelectedToRun = DbHelpers.GetString(dataReader, "SelectedToRun"),
                               Description = DbHelpers.GetString(dataReader, "Description")
                           };

            // The row's Id becomes the pair's key, which the reader interface returns alongside
            // each item.
            return new KeyValuePair<Guid, WatchListItem>(item.Id, item);
        }

        #endregion

        #region IReader implementation

        /// <summary>
        /// Gets db table name for the watch list item.
        /// </summary>
        protected override string TableName { get { return "watchlists"; } }

        #endregion
    }
}
