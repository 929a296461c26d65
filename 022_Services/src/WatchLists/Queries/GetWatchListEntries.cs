/*
 * Supplies SQL selecting the ids of wlentries rows whose KeyToFind equals the watch list Guid's
 * default string form and whose EntryValue is not empty. EntriesWriter fills KeyToFind from
 * WatchListGuid.
 */
using System;
using Services.Db;

namespace Services.WatchLists.Queries
{
    public class GetWatchListEntries: AbstractQuery
    {
        #region Oved data members

        private readonly Guid _guid;

        #endregion

        #region Constructor(s)

        public GetWatchListEntries(Guid guid)
        {
            _guid = guid;
        }

        #endregion

        #region AbstractQuery implementation

        protected override string SqlQuery
        {
            get { return String.Format("select id from wlentries where KeyToFind = '{0}' and EntryValue != ''", _guid.ToString()); }
        }

        #endregion
    }
}
