/*
 * Base for chat-style activities keyed by a value and its activity type; BuildType picks the
 * subclass for a type, and the key hashes both, so the same value under two types gives two
 * identities.
 */
using System;
using System.Collections.Generic;

namespace Data.Analytics
{
    using Data.EntityKey;

    public class AnalyticsActivityOther:IAnalyticsType, IUniqueInfo
    {
        public ActivityType Type { get; set; }
        

        public string Value { get; set; }

        public bool InContacts { get; set; }

        public IList<string> ContactNames { get; set; }

        public int TotalCount
        {
            get { return ChatCount + CallCount + SMSCount; }
        }
        
        public int ChatCount { get; set; }
        public int CallCount { get; set; }
        public int SMSCount { get; set; }

        public Guid ID
        {
            get { return _id; }
        }
        private readonly Guid _id = Guid.NewGuid();

        /// <summary>
        /// Protected, so instances come from subclasses, as BuildType creates.
        /// </summary>
        protected AnalyticsActivityOther()
        {
        }

        /// <summary>
        /// Only WhatsApp, Skype and BlackBerryMessenger are mapped, and any other ActivityType
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static AnalyticsActivityOther BuildType(ActivityType type)
        {
            switch (type)
            {
                case ActivityType.WhatsApp:
                    return new AnalyticsActivityWhatsApp();
                case ActivityType.Skype:
                    return new AnalyticsActivitySkype();
                case ActivityType.BlackBerryMessenger:
                    return new AnalyticsActivityBlackBerryMessenger();
                default:
                    throw new ArgumentOutOfRangeException("type");
            }

        }
        public EntityKey  GetEntityKey()
        {
            // Type is written by its enum name, e.g. Value x with Skype hashes "[x][Skype]", and a
            // null Value becomes empty.
            var str = string.Format("[{0}][{1}]", Value??string.Empty, Type.ToString());

            var hash = MurmurHash2.GetHashCode(str);
            return new EntityKey(this, "Unknown", null, false) { HashCode = hash };
    
        }
        public bool EqualsByKey(EntityKey key)
        {
            var entitykey = GetEntityKey();
            // Equality needs a matching runtime type of Type, DeletedState and hash, and the
            // counters are ignored.
            if (entitykey.Type.GetType() != key.Type.GetType() || entitykey.DeletedState != key.DeletedState || entitykey.HashCode != key.HashCode)
                return false;
             
            return true;
        }
     
    }
}
