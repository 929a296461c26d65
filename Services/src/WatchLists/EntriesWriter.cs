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
    /// Watch List item entry writer class
    /// </summary>
    public class EntriesWriter : AbstractWriter<WatchListItemEntry>
    {
        #region Constructor(s)

        /// <summary>
        /// Watch List item entry writer constructor
        /// </summary>
        public EntriesWriter(IDbCommand command, IDbContext context)
            : base(command, context)
        { }

        #endregion

        #region AbstractWriter implementation

        /// <summary>
        /// Method for writing watch list item entry
        /// </summary>
        protected override IEnumerable<IDbDataParameter> GetParameters(WatchListItemEntry item, int idx)
        {
            // KeyToFind takes the owning list's GUID as text, not the entry value;
            // GetWatchListEntries matches on this string.
            return new[]
                       {
                           GetParameter("@Id", item.Id.ToByteArray()),
                           GetParameter("@WatchListGuid", item.WatchListGuid.ToByteArray()),
                           GetParameter("@KeyToFind", item.WatchListGuid.ToString()),
                           GetParameter("@EntryValue", item.EntryValue),
                           GetParameter("@MatchCase", item.MatchCase),
                           GetParameter("@FindWholeWordOnly", item.FindWholeWordOnly),
                           GetParameter("@MatchColor", item.ColorString)
                       };
        }

        #endregion

        #region IWriter implementation

        /// <summary>
        /// False here; Save and SaveAll remove old rows by query themselves before writing.
        /// </summary>
        protected override bool DeleteOnInsert { get { return false; } }

        /// <summary>
        /// Gets db table name for the watch list entry item.
        /// </summary>
        protected override string TableName { get { return "wlentries"; } }

        #endregion

        #region protected methods

        /// <summary>
        /// Returns the key of the specified entry.
        /// </summary>
        protected override Guid GetKeyForItem(WatchListItemEntry item)
        {
            // Must agree with the key the reader returns.
            return item.Id;
        }
        #endregion
    }
}
