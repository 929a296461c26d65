/*
 * Orders WebBookmark items ascending by Title, using Title's own CompareTo; a null x throws
 * NullReferenceException, and equal titles compare as 0.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class WebBookmarkDefaultComparer : IComparer<Data.Models.WebBookmark>
    {
        #region IComparer<WebBookmark> Members

        public int Compare(Models.WebBookmark x, Models.WebBookmark y)
        {
            return x.Title.CompareTo(y.Title);
        }

        #endregion
    }
}
