/*
 * Query yielding the id of every wlentries row, used for table-wide entry deletes.
 */
using Services.Db;

namespace Services.WatchLists.Queries
{
    public class GetAllEntries: AbstractQuery
    {
        #region AbstractQuery implementation

        protected override string SqlQuery
        {
            get { return "select id from wlentries"; }
        }

        #endregion
    }
}
