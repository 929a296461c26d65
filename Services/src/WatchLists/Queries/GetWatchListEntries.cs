using System;
using Services.Db;

namespace Services.WatchLists.Queries
{
    /// <summary>
    /// Finds the ids of one list's entries, including rows whose EntryValue is empty.
    /// </summary>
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
            // Entries saved with an empty value are included, so
            // Save's delete by this query removes them too.
            get { return String.Format("select id from wlentries where KeyToFind = '{0}'", _guid.ToString()); }
        }

        #endregion
    }
}
