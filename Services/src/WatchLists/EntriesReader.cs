using System;
using System.Collections.Generic;
using System.Data;
using Services.Db;
using Services.Db.Interfaces;
using System.Security;

namespace Services.WatchLists
{
    /// <summary>
    /// Watch List item entry reader class
    /// </summary>
    public class EntriesReader : AbstractReader<WatchListItemEntry>
    {
        #region Constructor(s)

        /// <summary>
        /// Watch List item entry reader constructor
        /// </summary>
        public EntriesReader(IDbCommand command, IDbContext context)
            : base(command, context)
        { }

        #endregion

        #region AbstractReader implementation

        /// <summary>
        /// Method for reading watch list item entry 
        /// </summary>
        protected override KeyValuePair<Guid, WatchListItemEntry> ReadElement(IDataReader dataReader)
        {
            // Column names must match the wlentries schema. KeyToFind is not read back;
            // WatchListGuid carries the same owner.
            var item = new WatchListItemEntry
                           {
                               Id = DbHelpers.GetGuid(dataReader, "Id"),
                               WatchListGuid = DbHelpers.GetGuid(dataReader, "WatchListGuid"),
                               EntryValue = DbHelpers.GetString(dataReader, "EntryValue"),
                               MatchCase = DbHelpers.GetString(dataReader, "MatchCase"),
                               FindWholeWordOnly = DbHelpers.GetString(dataReader, "FindWholeWordOnly"),
                               ColorString = DbHelpers.GetString(dataReader, "MatchColor")
                           };

            // Keyed by the entry's own Id, the same key the writer uses.
            return new KeyValuePair<Guid, WatchListItemEntry>(item.Id, item);
        }

        #endregion

        #region IReader implementation

        /// <summary>
        /// Gets db table name for the watch list entry item.
        /// </summary>
        protected override string TableName { get { return "wlentries"; } }

        #endregion
    }
}
