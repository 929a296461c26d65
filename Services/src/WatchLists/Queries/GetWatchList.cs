/*
 * Selects watchlists row ids whose KeyToFind equals the Guid's default string form.
 * WatchListWriter stores WatchListGuid's string there, so matching is by list Guid, not row Id.
 */
using System;
using Services.Db;

namespace Services.WatchLists.Queries
{
    public class GetWatchList: AbstractQuery
    {
        #region Oved data members

        private readonly Guid _guid;

        #endregion

        #region Constructor(s)

        public GetWatchList(Guid guid)
        {
            _guid = guid;
        }

        #endregion

        #region AbstractQuery implementation

        protected override string SqlQuery
        {
            get { return String.Format("select id from watchlists where KeyToFind = '{0}'", _guid.ToString()); }
        }

        #endregion
    }
}
