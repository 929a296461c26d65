using System.Collections.Generic;

namespace Utils.Collections
{
    /// <summary>
    /// One recorded edit of a list. Commit applies it to a list; Rollback undoes it on the list
    /// it was last applied to, provided later edits have been rolled back first.
    /// </summary>
    internal interface IListOp<T>
    {
        void Commit(IList<T> list);

        void Rollback(IList<T> list);
    }
}
