/*
 * Query yielding the id of every watchlists row, used for full loads and deletes.
 */
using Services.Db;

namespace Services.WatchLists.Queries
{
    public class GetAllWatchLists : AbstractQuery
    {
        #region AbstractQuery implementation

        protected override string SqlQuery
        {
            get { return "select id from watchlists"; }
        }

        #endregion
    }
}
