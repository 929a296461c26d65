/*
 * Accumulates call, SMS and MMS counters for one phone number and keys it by that number alone.
 * Each medium has its own subtotal and TotalCount adds the three, while EqualsByKey matches on the
 * hashed number plus type and deleted state.
 */
using System;
using System.Collections.Generic;

namespace Data.Analytics
{
    using Data.EntityKey;

    public class AnalyticsActivityPhone : IAnalyticsType, IUniqueInfo
    {
        public string Phone { get; set; }

        public bool InContacts { get; set; }

        public List<string> ContactNames { get; set; }

        public int TotalCount
        {
            // E.g. 2 incoming and 1 missed call, 3 sent SMS and no MMS give 3 + 3 + 0 = 6;
            // TotalCallsDuration is not counted.
            get { return TotalCallsCount + TotalSMSCount + TotalMMSCount; }
        }

        #region Calls

        public int IncomingCount { get; set; }

        public int OutgoingCount { get; set; }

        public int MissedCount { get; set; }

        public int UnknownCount { get; set; }

        public int TotalCallsCount
        {
            get { return IncomingCount + OutgoingCount + MissedCount + UnknownCount; }
        }

        /// <summary>
        /// Kept apart from the counts and not used by any total or by the key.
        /// </summary>
        public TimeSpan TotalCallsDuration { get; set; }

        #endregion

        #region SMS

        public int SentSMSCount { get; set; }

        public int ReceivedSMSCount { get; set; }

        public int DraftSMSCount { get; set; }

        public int UnknownSMSCount { get; set; }

        public int TotalSMSCount
        {
            get { return SentSMSCount + ReceivedSMSCount + DraftSMSCount + UnknownSMSCount; }
        }

        #endregion

        #region MMS

        public int SentMMSCount { get; set; }

        public int ReceivedMMSCount { get; set; }

        public int DraftMMSCount { get; set; }

        public int UnknownMMSCount { get; set; }

        public int TotalMMSCount
        {
            get { return SentMMSCount + ReceivedMMSCount + DraftMMSCount + UnknownMMSCount; }
        }

        #endregion

        public Guid ID
        {
            get { return _id; }
        }
        private readonly Guid _id = Guid.NewGuid();

        public EntityKey  GetEntityKey()
        {
            // Only the number feeds the hash, so contact flags and counters do not affect
            // identity; a null Phone hashes as "[]".
            var str = string.Format("[{0}]", Phone??string.Empty);

            var hash = MurmurHash2.GetHashCode(str);
            return new EntityKey(this, "Unknown", null, false) { HashCode = hash };
    
        }
        public bool EqualsByKey(EntityKey key)
        {
            var entitykey = GetEntityKey();
            // Type, DeletedState and hash are checked in one test, so any mismatch returns false.
            if (entitykey.Type.GetType() != key.Type.GetType() || entitykey.DeletedState != key.DeletedState || entitykey.HashCode != key.HashCode)
                return false;
             
            return true;
        }
    }
}
