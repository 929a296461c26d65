/*
 * Orders Note items descending by Creation, with the negated CompareTo placing larger Creation
 * values ahead of smaller ones.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class NoteDefaultComparer : IComparer<Data.Models.Note>
    {
        #region IComparer<Note> Members

        public int Compare(Models.Note x, Models.Note y)
        {
            return x.Creation.CompareTo(y.Creation) * -1;
        }
        #endregion
    }
}
