/*
 * Groups a contact's entries into phone, e-mail and other buckets and builds an identity key used
 * to match one activity against another. The contact constructor fills the buckets, and Name,
 * GetEntityKey and EqualsByKey read them when no contact is set. GetEntityKey either reuses the
 * contact's key or adds one labeled inner key per bucket. EqualsByKey rebuilds that key and checks
 * a given key against it and then against the buckets label by label, so the labels written in one
 * method must match those read in the other.
 */
using System;
using System.Linq;
using Data.Models.ContactModels;
using System.Collections.Generic;

namespace Data.Analytics
{
    using Data.EntityKey;

    public class AnalyticsActivity:IAnalyticsType, IUniqueInfo
    {
        /// <summary>
        /// Generated once per instance, so two activities built from the same contact have
        /// different IDs; matching goes through GetEntityKey and EqualsByKey, not ID.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        /// <summary>
        /// Starts all three buckets empty so Name, GetEntityKey and EqualsByKey can read their
        /// Count without null checks when no contact is given.
        /// </summary>
        public AnalyticsActivity()
        {
            PhoneEntries = new List<ContactEntry>();
            EmailEntries = new List<ContactEntry>();
            OtherEntries = new List<ContactEntry>();
        }

        public AnalyticsActivity(Contact contact)
            : this()
        {
            Contact = contact;
            // Each entry lands in exactly one bucket by comparing the string form of its Domain,
            // and any domain other than phone or e-mail falls into OtherEntries.
            foreach (var entry in contact.Entries)
            {
                var type = entry.Domain.ToString();
                if (type == ContactDomain.Phone)
                {
                    PhoneEntries.Add(entry);
                }
                else if (type == ContactDomain.Email)
                {
                    EmailEntries.Add(entry);
                }
                else
                {
                    OtherEntries.Add(entry);
                }
            }
        }

        public Guid ID
        {
            get { return _id; }
        }

        public Contact Contact { get; set; }

        public string Name
        {
            get
            {
                if (Contact != null)
                {
                    // A set contact takes precedence over the buckets, even when they hold
                    // entries.
                    return Contact.Name.ToString();
                }

                // Without a contact the first entry across the buckets (phone first, then e-mail,
                // then other) supplies the name; with all three lists empty, the name is empty.
                var entry = PhoneEntries.Union(EmailEntries).Union(OtherEntries).FirstOrDefault(); 
                if (entry == null)
                    return string.Empty;
                return entry.Value.ToString();

            }
        }

        public List<ContactEntry> PhoneEntries { get; set; }
        public List<ContactEntry> EmailEntries { get; set; }
        public List<ContactEntry> OtherEntries { get; set; }

        public int TotalCount
        {
            get { return PhoneCount + EmailCount + OthersCount; }
        }

        /// <summary>
        /// Callers set these counters, and they are independent of the entry lists, so PhoneCount
        /// need not equal PhoneEntries.Count; TotalCount sums them, e.g. 2 + 1 + 0 = 3.
        /// </summary>
        public int PhoneCount { get; set; }
        public int EmailCount { get; set; }
        public int OthersCount { get; set; }

        public EntityKey GetEntityKey()
        {

            // This base key is returned as-is when the contact yields no key; otherwise it is
            // filled in from the contact or from the buckets.
            var ekey = new EntityKey(this,"Unknown",null,false);
            if (Contact != null)
            {
                var key = Contact.GetEntityKey();
                if (key == null)
                    return ekey;
                // With a contact, identity is the contact's own hash and inner keys, and the
                // bucket contents are not consulted.
                ekey.HashCode = key.HashCode;
                ekey.InnerEntityKeys = key.InnerEntityKeys;
            }
            else
            {
                 
                    // Each non-empty bucket contributes at most one inner key, taken from its
                    // first entry with content and labeled by FieldName so EqualsByKey can look it
                    // up; a bucket whose entries all lack content contributes nothing.
                    if (PhoneEntries.Count > 0)
                    {
                        var entry1 = PhoneEntries.FirstOrDefault(e => e.HasContent);
                        if (entry1 != null)
                        {
                            var key = entry1.GetEntityKey();
                            key.FieldName = "PhoneEntries";
                            // CountIntacted counts every Intact entry in the bucket, including
                            // ones without content, e.g. three phone entries with one not Intact
                            // give 2.
                            key.CountIntacted = PhoneEntries.Count(e => e.Deleted == Data.Files.DeletedState.Intact);
                            ekey.InnerEntityKeys.Add(key);
                        }
                    }
                    if (EmailEntries.Count > 0)
                    {
                        var entry1 = EmailEntries.FirstOrDefault(e => e.HasContent);
                        if (entry1 != null)
                        {
                            var key = entry1.GetEntityKey();
                            key.FieldName = "EmailEntries";
                            key.CountIntacted = EmailEntries.Count(e => e.Deleted == Data.Files.DeletedState.Intact);
                            
                            ekey.InnerEntityKeys.Add(key);
                        }
                    }
                    if (OtherEntries.Count > 0)
                    {
                        var entry1 = OtherEntries.FirstOrDefault(e => e.HasContent);
                        if (entry1 != null)
                        {
                            var key = entry1.GetEntityKey();
                            key.FieldName = "OtherEntries";
                            key.CountIntacted = OtherEntries.Count(e => e.Deleted == Data.Files.DeletedState.Intact);
                            
                            ekey.InnerEntityKeys.Add(key);
                        }
                    }
             
            }
            
            return ekey;
        }

        public bool EqualsByKey(EntityKey key)
        {
            var entitykey = GetEntityKey();
            // Matching requires the same runtime type of Type and the same hash before any inner
            // key is examined.
            if (entitykey.Type.GetType() != key.Type.GetType() || entitykey.HashCode != key.HashCode)
                return false;
            // Unequal inner key counts, from an extra or a missing bucket key, fail here before
            // the per-bucket checks.
            if ((entitykey.InnerEntityKeys.Count) != key.InnerEntityKeys.Count)
                return false;
            var innerkeyphone = key.InnerEntityKeys.FirstOrDefault(k => k.FieldName == "PhoneEntries");
            // Per bucket: an empty list must have no key with that label, and a list with a
            // content entry needs the labeled key plus at least one entry, with or without
            // content, that matches it (e.g. the second of two phone entries matching is enough);
            // a list with no content entry is not checked.
            if (PhoneEntries.Count == 0)
            {
                if (innerkeyphone != null)
                    return false;
            }
            else
            {
                var entry1 = PhoneEntries.FirstOrDefault(e => e.HasContent);
                if (entry1 != null)
                {
                    if (innerkeyphone == null)
                        return false;
                    var same = false;
                    foreach (var entry in PhoneEntries)
                    {
                        if (entry.EqualsByKey(innerkeyphone))
                        {
                            same = true;
                            break;
                        }
                    }
                    if (!same)
                        return false; 
                }
            }
            // Same rules as the phone bucket, applied with the EmailEntries label.
            var innerkeyemail = key.InnerEntityKeys.FirstOrDefault(k => k.FieldName == "EmailEntries");
            if (EmailEntries.Count == 0)
            {
                if (innerkeyemail!=null)
                    return false;
            }
            else
            {
                var entry1 = EmailEntries.FirstOrDefault(e => e.HasContent);
                if (entry1 != null)
                {
                    if (innerkeyemail ==null)
                        return false;
                    var same = false;
                    foreach (var entry in EmailEntries)
                    {
                        if (entry.EqualsByKey(innerkeyemail))
                        {
                            same = true;
                            break;
                        }
                    }
                    if(!same)
                        return false; 
                }
            }
            var innerkeyother = key.InnerEntityKeys.FirstOrDefault(k => k.FieldName == "OtherEntries");
            if (OtherEntries.Count == 0)
            {
                if (innerkeyother != null)
                    return false;
            }
            else
            {
                var entry1 = OtherEntries.FirstOrDefault(e => e.HasContent);
                if (entry1 != null)
                {
                    if (innerkeyother == null)
                        return false;
                    var same = false;
                    foreach (var entry in OtherEntries)
                    {
                        if (entry.EqualsByKey(innerkeyother))
                        {
                            same = true;
                            break;
                        }
                    }
                    if (!same)
                        return false; 
                }
            }
            // Reached only when every bucket passed its check.
            return true;
        }
    }
}
