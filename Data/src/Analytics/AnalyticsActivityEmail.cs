/*
 * Holds per-address e-mail counters and derives a hash key from the e-mail address and the
 * account, which EqualsByKey compares together with the type and the deleted state.
 */
using System;
using System.Collections.Generic;

namespace Data.Analytics
{
    using Data.EntityKey;

    public class AnalyticsActivityEmail:IAnalyticsType, IUniqueInfo
    {
        public string Account { get; set; }

        public string Email { get; set; }

        public bool InContacts { get; set; }

        public IList<string> ContactNames { get; set; }

        public int TotalCount
        {
            // CalendarCount is not part of the sum.
            get { return IncomingCount + SentCount + DraftCount + UnknownCount; }
        }

        public int IncomingCount { get; set; }
        public int SentCount { get; set; }
        public int DraftCount { get; set; }
        public int UnknownCount { get; set; }

        public int CalendarCount { get; set; }


        public Guid ID
        {
            get { return _id; }
        }
        private readonly Guid _id = Guid.NewGuid();

        public EntityKey  GetEntityKey()
        {
            // Null parts become empty, so Email x with a null Account hashes "[x][]"; the brackets
            // keep the two parts apart, so "ab"+"c" and "a"+"bc" give different strings.
            var str = string.Format("[{0}][{1}]", Email??string.Empty, Account??string.Empty);

            var hash = MurmurHash2.GetHashCode(str);
            return new EntityKey(this, "Unknown", null, false) { HashCode = hash };
    
        }
        public bool EqualsByKey(EntityKey key)
        {
            var entitykey = GetEntityKey();
            if (entitykey.Type.GetType() != key.Type.GetType() || entitykey.DeletedState != key.DeletedState || entitykey.HashCode != key.HashCode)
                return false;
             
            return true;
        }
    }

   
}
