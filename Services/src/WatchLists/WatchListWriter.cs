using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security;
using Services.Db;
using Services.Db.Interfaces;

namespace Services.WatchLists
{
    /// <summary>
    /// Watch List item writer class
    /// </summary>
    public class WatchListWriter : AbstractWriter<WatchListItem>
    {
        #region Constructor(s)

        /// <summary>
        /// Watch List item writer constructor
        /// </summary>
        public WatchListWriter(IDbCommand command, IDbContext context)
            : base(command, context)
        { }

        #endregion

        #region AbstractWriter implementation

        /// <summary>
        /// Method for writing watch list item 
        /// </summary>
        protected override IEnumerable<IDbDataParameter> GetParameters(WatchListItem item, int idx)
        {
            // Parameter names must match the watchlists columns; KeyToFind is the GUID text used
            // by GetWatchList.
            return new[]
                       {
                           GetParameter("@Id", item.Id.ToByteArray()),
                           GetParameter("@WatchListGuid", item.WatchListGuid.ToByteArray()),
                           GetParameter("@KeyToFind", item.WatchListGuid.ToString()),
                           GetParameter("@UniqueName", item.Name),
                           GetParameter("@CreationDate", item.CreationDate),
                           GetParameter("@ModifiedDate", item.ModifiedDate),
                           GetParameter("@SelectedViewTags", item.SelectedViewTags),
                           GetParameter("@IsLoadedAutomatic", item.IsLoadedAutomatic),
                           GetParameter("@Description", item.Description),
                           GetParameter("@SelectedToRun", item.SelectedToRun),
                       };
        }

        #endregion

        #region IWriter implementation

        /// <summary>
        /// False; Save deletes by GUID itself before writing.
        /// </summary>
        protected override bool DeleteOnInsert { get { return false; } }

        /// <summary>
        /// Gets db table name for the watch list item.
        /// </summary>
        protected override string TableName { get { return "watchlists"; } }

        #endregion

        #region protected methods

        /// <summary>
        /// Returns the key of the specified watch list item.
        /// </summary>
        protected override Guid GetKeyForItem(WatchListItem item)
        {
            // Row key, the same one the reader returns.
            return item.Id;
        }
        #endregion
    }
}
