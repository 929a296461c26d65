/*
 * Orders Voicemail items descending by Timestamp, negating CompareTo so a larger Timestamp
 * compares as smaller and sorts first.
 */
using System;
using System.Collections.Generic;
using Data.Models.TelephonyModels;

namespace Data.Store
{
    public class VoicemailDefaultComparer : IComparer<Voicemail>
    {
        #region IComparer<Voicemail> Members

        public int Compare(Voicemail x, Voicemail y)
        {
            return x.Timestamp.CompareTo(y.Timestamp) * -1;
        }

        #endregion
    }
}
