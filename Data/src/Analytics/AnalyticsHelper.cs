/*
 * Builds per-counterparty activity summaries from a DataStore's calls, SMS, MMS, emails, chats,
 * contacts and calendar entries, and appends them, sorted by TotalCount from highest to lowest, to
 * the store's analytics collections. CreateActivities merges every channel into one list per
 * contact plus leftover unmatched identifiers. CreatePhones, CreateEmails and CreateOther each
 * build a channel-specific breakdown. All of them key records through NormalizePhoneNumber,
 * GetPhoneEnding and NormalizeEmailAddress, so the same person written in different formats lands
 * on one record. PhoneDigitsFromEnd is shared static state and should be set before any
 * phone-based method runs, because it decides which phone numbers collapse together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Common.Resources;
using Data.Fields;
using Data.Files;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using Data.Store;

namespace Data.Analytics
{
    /// <summary>
    /// Stateless apart from PhoneDigitsFromEnd. Each Create method reads model collections from the
    /// given store and only appends to or assigns the store's analytics collections, so calling one
    /// twice on the same store adds a second set of records.
    /// </summary>
    public static class AnalyticsHelper
    {
        /// <summary>
        /// Finds the first address-like substring, so a value that wraps an address in a display
        /// name or angle brackets reduces to just the address. Compiled once and shared by every
        /// call to NormalizeEmailAddress.
        /// </summary>
        static readonly Regex EmailRegex = new Regex(@"[A-Za-z0-9._%-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,4}", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Used in Distinct and GroupBy over normalized phone strings, so which numbers count as
        /// duplicates follows this comparer rather than plain string equality.
        /// </summary>
        static readonly IEqualityComparer<string> PhoneComparer = new PhoneComparer();

        /// <summary>
        /// Number of trailing characters of a normalized phone number used as a dictionary key. For
        /// example, with 9, a 13-digit international number and a 9-digit local form of the same
        /// number share a key. At the default of 0 every number maps to the empty key.
        /// </summary>
        public static int PhoneDigitsFromEnd { get; set; }

        /// <summary>
        /// Counts activity per identifier in three dictionaries (phone ending, normalized email,
        /// raw other identifier). It then credits those counts to each contact owning a matching
        /// entry and appends contact records followed by any unmatched identifier records.
        /// </summary>
        public static void CreateActivities(DataStore ds)
        {
            // Keyed by GetPhoneEnding of the normalized number, the same key the contact pass
            // computes further down.
            Dictionary<string, AnalyticsActivity> analyticsActivityPhones = new Dictionary<string, AnalyticsActivity>();
            Dictionary<string, AnalyticsActivity> analyticsActivityEmails = new Dictionary<string, AnalyticsActivity>();
            // Keyed by the raw identifier string, with no normalization, for chat participants and
            // calls that come from a non-log source.
            Dictionary<string, AnalyticsActivity> analyticsActivityOthss = new Dictionary<string, AnalyticsActivity>();

            ModelCollection<Call> calls = ds.Models.GetCollection<Call>();
            ModelCollection<SMS> smses = ds.Models.GetCollection<SMS>();
            ModelCollection<MMS> mmses = ds.Models.GetCollection<MMS>();
            ModelCollection<Email> emails = ds.Models.GetCollection<Email>();
            ModelCollection<Contact> contacts = ds.Models.GetCollection<Contact>();
            ModelCollection<Chat> chats = ds.Models.GetCollection<Chat>();

            foreach (var chat in chats)
            {
                IEnumerable<string> stringIds = chat.Participants.Select(p => p.Identifier.Value).Distinct();

                foreach (var id in stringIds)
                {
                    var activity = GetOrCreateActivityOther(analyticsActivityOthss, id);

                    var localEntity = id;
                    // A message counts for this participant when they are its sender or one of its
                    // recipients. A message with no To list counts for every participant. For
                    // example, with messages from A, with no To, and from B to C, participant A
                    // gets 2.
                    int count = chat.Messages.Count(im => im.To.HasContent ? (im.From.HasContent && im.From.Value.Identifier.Value == localEntity) || im.To.Any(p => p.Identifier.Value == localEntity) : true);
                    activity.OthersCount += count;
                }
            }

            foreach (var call in calls)
            {
                // Calls from a named app source go to the "other" bucket by raw identifier. Calls
                // without a source or from "Logs Table" are treated as phone calls.
                if (IsCallOther(call))
                {
                    IEnumerable<string> ids = call.Parties.Select(p => p.Identifier.Value).Distinct();

                    foreach (var id in ids)
                    {
                        var activity = GetOrCreateActivityOther(analyticsActivityOthss, id);
                        activity.OthersCount += 1;
                    }
                }
                else
                {
                    // Distinct by PhoneComparer keeps a call from adding 2 to one number that
                    // appears twice in its party list in different formats.
                    IEnumerable<string> phones = call.Parties.Select(p => NormalizePhoneNumber(p.Identifier.Value)).Distinct(PhoneComparer);

                    foreach (var phone in phones)
                    {
                        var activity = GetOrCreateActivityPhone(analyticsActivityPhones, phone);
                        activity.PhoneCount += 1;
                    }
                }
            }

            // Email and MMS share the MailMessage addressing fields, so both collect sender and
            // To/Cc/Bcc recipients the same way before being routed by their runtime type.
            foreach (var message in emails.Union<MailMessage>(mmses))
            {
                var parties = new List<Party>();
                if (message.From.HasContent)
                {
                    parties.Add(message.From.Value);
                }
                if (message.To.HasContent)
                {
                    parties.AddRange(message.To);
                }
                if (message.Cc.HasContent)
                {
                    parties.AddRange(message.Cc);
                }
                if (message.Bcc.HasContent)
                {
                    parties.AddRange(message.Bcc);
                }

                // Emails are keyed by normalized address. MMS parties are keyed by phone ending,
                // so they add to the same records as calls and SMS.
                if (message is Email)
                {
                    IEnumerable<string> emailAddress = parties.Select(p => NormalizeEmailAddress(p.Identifier.Value)).Distinct();
                    foreach (var email in emailAddress)
                    {
                        var activity = GetOrCreateActivityEmail(analyticsActivityEmails, email);
                        activity.EmailCount += 1;
                    }
                }
                else if (message is MMS)
                {
                    IEnumerable<string> phones = parties.Select(p => NormalizePhoneNumber(p.Identifier.Value)).Distinct(PhoneComparer);

                    foreach (var phone in phones)
                    {
                        var activity = GetOrCreateActivityPhone(analyticsActivityPhones, phone);
                        activity.PhoneCount += 1;
                    }
                }
            }

            // SMS parties add to the phone records, each distinct number once per message.
            foreach (var message in smses)
            {
                IEnumerable<string> phones = message.Parties.Select(p => NormalizePhoneNumber(p.Identifier.Value)).Distinct(PhoneComparer);

                foreach (var phone in phones)
                {
                    var activity = GetOrCreateActivityPhone(analyticsActivityPhones, phone);
                    activity.PhoneCount += 1;
                }
            }

            // Matched keys are collected across all contacts and removed only after the loop. This
            // lets two contacts sharing a number or address both receive its counts, and stops a
            // matched record from also appearing as a standalone entry.
            var matchedEmails = new HashSet<string>();
            var matchedOthers = new HashSet<string>();
            var matchedPhones = new HashSet<string>();
            var activities = new List<AnalyticsActivity>();
            foreach (var contact in contacts)
            {
                var phoneAdded = new HashSet<string>();
                var emailAdded = new HashSet<string>();
                var otherAdded = new HashSet<string>();

                // Every contact gets a record, even with zero counts, and is added before its
                // entries are examined.
                var contactActivity = new AnalyticsActivity(contact);
                activities.Add(contactActivity);

                foreach (var contactEntry in contact.Entries)
                {
                    string value = contactEntry.Value.Value;

                    if (contactEntry is PhoneNumber)
                    {
                        // Same normalize-then-truncate sequence as the phone dictionary keys, so
                        // different formats of one number find the same record.
                        var normalized = GetPhoneEnding(NormalizePhoneNumber(value));

                        // The per-contact sets stop a contact that lists one number or address
                        // twice from being credited twice.
                        if (phoneAdded.Contains(normalized))
                            continue;

                        AnalyticsActivity activity;
                        // TryGetValue leaves activity null when the key is absent, so only
                        // identifiers actually seen in communications add counts.
                        analyticsActivityPhones.TryGetValue(normalized, out activity);
                        if (activity != null)
                        {
                            contactActivity.PhoneCount += activity.PhoneCount;
                            matchedPhones.Add(normalized);
                        }
                        phoneAdded.Add(normalized);
                    }
                    else if (contactEntry is EmailAddress)
                    {
                        var normalized = NormalizeEmailAddress(value);

                        if (emailAdded.Contains(normalized))
                            continue;

                        AnalyticsActivity activity;
                        analyticsActivityEmails.TryGetValue(normalized, out activity);
                        if (activity != null)
                        {
                            contactActivity.EmailCount += activity.EmailCount;
                            matchedEmails.Add(normalized);
                        }
                        emailAdded.Add(normalized);
                    }
                    else
                    {
                        if (otherAdded.Contains(value))
                            continue;

                        // Dictionary lookups reject a null key, and GetOrCreateActivityOther
                        // stored null identifiers under the empty string, so null is mapped the
                        // same way here.
                        if (value == null)
                            value = string.Empty;

                        AnalyticsActivity activity;
                        analyticsActivityOthss.TryGetValue(value, out activity);
                        if (activity != null)
                        {
                            contactActivity.OthersCount += activity.OthersCount;
                            matchedOthers.Add(value);
                        }
                        otherAdded.Add(value);
                    }
                }
            }

            // Removing matched keys leaves only identifiers that belong to no contact.
            foreach (var matchedPhone in matchedPhones)
            {
                analyticsActivityPhones.Remove(matchedPhone);
            }

            foreach (var matchedEmail in matchedEmails)
            {
                analyticsActivityEmails.Remove(matchedEmail);
            }

            foreach (var matchedOther in matchedOthers)
            {
                analyticsActivityOthss.Remove(matchedOther);
            }

            // OrderByDescending applies to the whole concatenated sequence, so contacts and
            // unmatched identifiers are interleaved by TotalCount.
            ds.AnalyticsActivities.AddRange(activities
                .Union(analyticsActivityPhones.Values)
                .Union(analyticsActivityEmails.Values)
                .Union(analyticsActivityOthss.Values)
                .OrderByDescending(a => a.TotalCount));
        }

        /// <summary>
        /// True when the call has a non-empty Source other than "Logs Table". CreateActivities and
        /// CreatePhones both use this to keep app calls out of phone statistics.
        /// </summary>
        private static bool IsCallOther(Call call)
        {
            return call.Source.HasContent && !string.IsNullOrEmpty(call.Source.Value) && call.Source.Value != "Logs Table";
        }

        /// <summary>
        /// Builds the per-identifier breakdown for one messaging app from contact entries, chats
        /// and calls whose source names that app. It writes the result to ds.AnalyticsOther[type].
        /// Types other than WhatsApp, Skype and BlackBerryMessenger throw
        /// ArgumentOutOfRangeException from AnalyticsActivityTypeToString.
        /// </summary>
        public static void CreateOther(DataStore ds, ActivityType type)
        {
            // Lower-cased once, so the source and category comparisons below are case-insensitive.
            // For example, a source of "WhatsApp Messenger" matches "whatsapp".
            string typeString = AnalyticsActivityTypeToString(type).ToLower();

            ModelCollection<Contact> contacts = ds.Models.GetCollection<Contact>();
            ModelCollection<Chat> chats = ds.Models.GetCollection<Chat>();
            ModelCollection<Call> calls = ds.Models.GetCollection<Call>();

            // Deferred query that groups each matching call's distinct party identifiers by their
            // string form. The size of a group is the number of matching calls that identifier
            // took part in.
            var otherPartyLogs =
                from call in calls
                where call.Source.HasContent && call.Source.ToString().ToLower().Contains(typeString)
                from identifier in call.Parties.Select(p => p.Identifier).Distinct()
                group identifier by identifier.ToString();

            var dictionary = new Dictionary<string, AnalyticsActivityOther>();
            foreach (Contact contact in contacts)
            {
                string contactName = contact.Name.HasContent ? contact.Name.Value : string.Empty;

                var entries = contact.Entries;
                // A contact entry qualifies when its Category equals the app name exactly,
                // ignoring case, unlike sources, which only need to contain it.
                var contactEntries =
                    from ce in entries
                    where ce.Category.HasContent && (ce.Category.Value.ToLower() == typeString)
                    select ce;

                foreach (var contactEntry in contactEntries)
                {
                    string value = contactEntry.Value.ToString();
                    // Contact entries, chat participants and call identifiers share this
                    // dictionary, so their counts merge only when their string values are
                    // identical. No phone or email normalization is applied here.
                    AnalyticsActivityOther analyticsActivityOther = GetOrCreateOther(dictionary, value, type);

                    analyticsActivityOther.InContacts = true;

                    if (analyticsActivityOther.ContactNames == null)
                    {
                        analyticsActivityOther.ContactNames = new List<string>();
                    }

                    // The name list keeps each contact name once. A contact without a name
                    // contributes the empty string.
                    if (!analyticsActivityOther.ContactNames.Contains(contactName))
                    {
                        analyticsActivityOther.ContactNames.Add(contactName);
                    }
                }
            }

            var partyChats =
                from chat in chats
                where chat.Source.HasContent && chat.Source.ToString().ToLower().Contains(typeString)
                select chat;

            foreach (Chat partyChat in partyChats)
            {
                IEnumerable<string> stringIds = partyChat.Participants.Select(p => p.Identifier.Value).Distinct();
                foreach (var id in stringIds)
                {
                    var analyticsActivityOther = GetOrCreateOther(dictionary, id, type);

                    var localEntity = id;
                    // Same per-participant message count as in CreateActivities, accumulated into
                    // ChatCount across all chats from this app.
                    int count = partyChat.Messages.Count(im => im.To.HasContent ? (im.From.HasContent && im.From.Value.Identifier.Value == localEntity) || im.To.Any(p => p.Identifier.Value == localEntity) : true);
                    analyticsActivityOther.ChatCount += count;
                }
            }

            // Enumerating the deferred query here runs it against the call collection.
            foreach (var grouping in otherPartyLogs)
            {
                AnalyticsActivityOther analyticsActivityOther = GetOrCreateOther(dictionary, grouping.Key, type);
                analyticsActivityOther.CallCount += grouping.Count();
            }

            // Appends to the list already held for this type rather than replacing it.
            ds.AnalyticsOther[type].AddRange(dictionary.Values.OrderByDescending(a => a.TotalCount));
        }

        /// <summary>
        /// Builds one email breakdown per account address, storing it in ds.AnalyticsEmails under
        /// the normalized account, or the empty string for emails with no account. Directions are
        /// inferred by comparing each sender and recipient to that account.
        /// </summary>
        public static void CreateEmails(DataStore ds)
        {
            ModelCollection<Contact> contacts = ds.Models.GetCollection<Contact>();
            ModelCollection<Email> emails = ds.Models.GetCollection<Email>();
            ModelCollection<CalendarEntry> calendars = ds.Models.GetCollection<CalendarEntry>();

            // Emails are grouped by normalized account, so differently cased forms of one account
            // share a group.
            var groups = from e in emails group e by e.Account.HasContent ? NormalizeEmailAddress(e.Account.Value) : string.Empty;

            foreach (var emailGroup in groups)
            {
                var accountAddress = emailGroup.Key;

                // A fresh dictionary per account means the same correspondent gets a separate
                // record under each account.
                var dictionary = new Dictionary<string, AnalyticsActivityEmail>();

                // Every contact email is added to every account's dictionary, so contact addresses
                // appear with zero counts even under accounts that never exchanged mail with them.
                foreach (Contact contact in contacts)
                {
                    var contactName = contact.Name.HasContent ? contact.Name.Value : string.Empty;

                    var contactEmails = contact.Entries.OfType<EmailAddress>();

                    foreach (var contactEmail in contactEmails)
                    {
                        var email = NormalizeEmailAddress(contactEmail.Value.ToString());
                        var analyticsActivityEmail = GetOrCreateEmail(dictionary, email, accountAddress);

                        analyticsActivityEmail.InContacts = true;

                        if (analyticsActivityEmail.ContactNames == null)
                        {
                            analyticsActivityEmail.ContactNames = new List<string>();
                        }

                        if (!analyticsActivityEmail.ContactNames.Contains(contactName))
                        {
                            analyticsActivityEmail.ContactNames.Add(contactName);
                        }
                    }
                }

                foreach (var email in emailGroup)
                {
                    var fromEmail = email.From.HasContent ? NormalizeEmailAddress(email.From.Value.Identifier.Value) : string.Empty;
                    // Union removes recipients repeated across To, Cc and Bcc, and Distinct then
                    // merges those that normalize to the same address, so each recipient counts
                    // once per email.
                    var toEmails = email.To.Union(email.Cc).Union(email.Bcc).Select(e => NormalizeEmailAddress(e.Identifier.Value)).Distinct();

                    if (email.From.HasContent)
                    {
                        // With no known account there is no owner to compare against. The sender
                        // is counted as Draft when the message is unsent or in the "Draft" folder,
                        // and as Sent otherwise.
                        if (string.IsNullOrEmpty(accountAddress))
                        {
                            var analyticsActivityEmail = GetOrCreateEmail(dictionary, fromEmail, accountAddress);
                            if (email.Status.Value == MessageStatus.Unsent || email.Folder.Value == "Draft")
                            {
                                analyticsActivityEmail.DraftCount += 1;
                            }
                            else
                            {
                                analyticsActivityEmail.SentCount += 1;
                            }
                        }
                        else if (fromEmail != accountAddress)
                        {
                            var analyticsActivityEmail = GetOrCreateEmail(dictionary, fromEmail, accountAddress);
                            // && binds tighter than ||, so this is Read, or Unread, or neither
                            // unsent nor in "Draft". For example, status Sent in Inbox counts as
                            // incoming, while Unsent in Draft counts as unknown.
                            if (email.Status.Value == MessageStatus.Read || email.Status.Value == MessageStatus.Unread || email.Status.Value != MessageStatus.Unsent && email.Folder.Value != "Draft")
                            {
                                analyticsActivityEmail.IncomingCount += 1;
                            }
                            else
                            {
                                analyticsActivityEmail.UnknownCount += 1;
                            }
                        }
                    }

                    foreach (var toEmail in toEmails)
                    {
                        // Without an account, recipients of a delivered message are counted as
                        // incoming. Unsent or draft messages count as unknown.
                        if (string.IsNullOrEmpty(accountAddress))
                        {
                            var analyticsActivityEmail = GetOrCreateEmail(dictionary, toEmail, accountAddress);
                            if (email.Status.Value != MessageStatus.Unsent && email.Folder.Value != "Draft")
                            {
                                analyticsActivityEmail.IncomingCount += 1;
                            }
                            else
                            {
                                analyticsActivityEmail.UnknownCount += 1;
                            }
                        }
                        else if (toEmail != accountAddress)
                        {
                            // Checks run in this order: an explicit Sent status wins, then the
                            // unsent/draft test, then the sender being the account owner. Only
                            // what remains is unknown.
                            var analyticsActivityEmail = GetOrCreateEmail(dictionary, toEmail, accountAddress);
                            if (email.Status.Value == MessageStatus.Sent)
                            {
                                analyticsActivityEmail.SentCount += 1;
                            }
                            else if (email.Status.Value == MessageStatus.Unsent || email.Folder.Value == "Draft")
                            {
                                analyticsActivityEmail.DraftCount += 1;
                            }
                            else if (fromEmail == accountAddress) 
                            {
                                analyticsActivityEmail.SentCount += 1;
                            } 
                            else 
                            {
                                analyticsActivityEmail.UnknownCount += 1;
                            }
                        }
                    }
                }

                // Attendees are compared here by raw Identifier value against the normalized
                // account, but normalized before the exclusion test in the next line.
                var calendarsList = calendars.Where(c => c.Attendees.Any(a => a.Identifier.Value == accountAddress));
                // Each attendee occurrence across the account's calendar entries adds 1, excluding
                // the account itself. An attendee listed twice in one entry counts twice.
                foreach (var calendarEmail in calendarsList.Select(calendar => calendar.Attendees.Select(a => NormalizeEmailAddress(a.Identifier.Value))).SelectMany(x => x).Where(a => a != accountAddress))
                {
                    var analyticsActivityEmail = GetOrCreateEmail(dictionary, calendarEmail, accountAddress);
                    analyticsActivityEmail.CalendarCount += 1;
                }

                // A key is written only when the dictionary has records, and a later group with
                // the same key would replace it.
                if (dictionary.Values.Any())
                {
                    ds.AnalyticsEmails[accountAddress] = dictionary.Values.OrderByDescending(a => a.TotalCount).ToList();
                }
            }
        }

        /// <summary>
        /// Builds the phone breakdown, keyed by phone ending, with call directions, total call
        /// duration, and SMS and MMS counts split by status. Contact numbers are seeded first so
        /// they are marked InContacts even without activity.
        /// </summary>
        public static void CreatePhones(DataStore ds)
        {
            var dictionary = new Dictionary<string, AnalyticsActivityPhone>();

            ModelCollection<Contact> contacts = ds.Models.GetCollection<Contact>();
            // App calls are excluded so they do not inflate phone counts.
            IEnumerable<Call> calls = ds.Models.GetCollection<Call>().Where(c => !IsCallOther(c));
            ModelCollection<SMS> smses = ds.Models.GetCollection<SMS>();
            ModelCollection<MMS> mmses = ds.Models.GetCollection<MMS>();

            foreach (var contact in contacts)
            {
                string contactName = contact.Name.HasContent ? contact.Name.Value : string.Empty;

                foreach (var contactPhone in contact.Entries.OfType<PhoneNumber>())
                {
                    var analyticsActivityPhone = GetOrCreatePhone(dictionary, contactPhone.Value.ToString());

                    analyticsActivityPhone.InContacts = true;

                    if (analyticsActivityPhone.ContactNames == null)
                    {
                        analyticsActivityPhone.ContactNames = new List<string>();
                    }

                    if (!analyticsActivityPhone.ContactNames.Contains(contactName))
                    {
                        analyticsActivityPhone.ContactNames.Add(contactName);
                    }
                }
            }

            foreach (var call in calls)
            {
                // Grouping by normalized number and taking each group's first party keeps one
                // party per number per call, and that party's Role drives the direction.
                var parties = call.Parties.GroupBy(p => NormalizePhoneNumber(p.Identifier.Value), PhoneComparer).Select(p => p.First());
                foreach (var party in parties)
                {
                    var activity = GetOrCreatePhone(dictionary, party.Identifier.Value);

                    // Duration is added for every distinct party, including role and type
                    // combinations that increment no counter below.
                    if (call.Duration.HasContent && call.Duration.Value != null)
                    {
                        activity.TotalCallsDuration += call.Duration.Value.Value;
                    }

                    // Only the listed role and type pairs count. For example, a To party on an
                    // Incoming call, or a From party on an Outgoing call, increments nothing.
                    switch (party.Role.Value)
                    {
                        case PartyRole.General:
                            activity.UnknownCount += 1;
                            break;
                        case PartyRole.To:
                            switch (call.Type.Value)
                            {
                                case CallType.Unknown:
                                    activity.UnknownCount += 1;
                                    break;
                                case CallType.Outgoing:
                                    activity.OutgoingCount += 1;
                                    break;
                                case CallType.Missed:
                                    activity.MissedCount += 1;
                                    break;
                            }
                            break;
                        case PartyRole.From:
                            switch (call.Type.Value)
                            {
                                case CallType.Unknown:
                                    activity.UnknownCount += 1;
                                    break;
                                case CallType.Incoming:
                                    activity.IncomingCount += 1;
                                    break;
                                case CallType.Missed:
                                    activity.MissedCount += 1;
                                    break;
                            }
                            break;
                    }
                }
            }

            foreach (var sms in smses)
            {
                // Same one-party-per-number deduplication as for calls.
                var parties = sms.Parties.GroupBy(p => NormalizePhoneNumber(p.Identifier.Value), PhoneComparer).Select(p => p.First());
                foreach (var party in parties)
                {
                    var activity = GetOrCreatePhone(dictionary, party.Identifier.Value);

                    // To parties count as sent, draft or unknown by status, and From parties as
                    // received or unknown. Other status and role pairs increment no counter but
                    // still create the record.
                    switch (party.Role.Value)
                    {
                        case PartyRole.General:
                            activity.UnknownSMSCount += 1;
                            break;
                        case PartyRole.To:
                            switch (sms.Status.Value)
                            {
                                case MessageStatus.Default:
                                    activity.UnknownSMSCount += 1;
                                    break;
                                case MessageStatus.Sent:
                                    activity.SentSMSCount += 1;
                                    break;
                                case MessageStatus.Unsent:
                                    activity.DraftSMSCount += 1;
                                    break;
                            }
                            break;
                        case PartyRole.From:
                            switch (sms.Status.Value)
                            {
                                case MessageStatus.Default:
                                    activity.UnknownSMSCount += 1;
                                    break;
                                case MessageStatus.Read:
                                case MessageStatus.Unread:
                                    activity.ReceivedSMSCount += 1;
                                    break;
                            }
                            break;
                    }
                }
            }

            foreach (var mms in mmses)
            {
                // Tracks numbers already counted for this MMS, by the record's stored Phone, so a
                // number that is both sender and recipient counts once.
                var added = new HashSet<string>();

                if (mms.From.HasContent)
                {
                    var fromPhone = mms.From.Value.Identifier.Value;
                    var fromActivity = GetOrCreatePhone(dictionary, fromPhone);

                    // The sender is marked as counted only when a counter was incremented. A
                    // sender whose status is Sent or Unsent can therefore still be counted as a
                    // recipient below.
                    if (!added.Contains(fromActivity.Phone))
                    {
                        switch (mms.Status.Value)
                        {
                            case MessageStatus.Default:
                                fromActivity.UnknownMMSCount += 1;
                                added.Add(fromActivity.Phone);
                                break;
                            case MessageStatus.Read:
                            case MessageStatus.Unread:
                                fromActivity.ReceivedMMSCount += 1;
                                added.Add(fromActivity.Phone);
                                break;
                        }
                    }
                }

                // Union removes parties repeated across To, Cc and Bcc before counting.
                var recipients = mms.To.Union(mms.Cc).Union(mms.Bcc);
                foreach (var recipient in recipients)
                {
                    var recipientPhone = recipient.Identifier.Value;
                    var recipientActivity = GetOrCreatePhone(dictionary, recipientPhone);

                    if (added.Contains(recipientActivity.Phone))
                        continue;

                    // Recipient counters follow status: Default is unknown, Sent is sent and
                    // Unsent is draft. Other statuses create the record but count nothing.
                    switch (mms.Status.Value)
                    {
                        case MessageStatus.Default:
                            recipientActivity.UnknownMMSCount += 1;
                            added.Add(recipientActivity.Phone);
                            break;
                        case MessageStatus.Sent:
                            recipientActivity.SentMMSCount += 1;
                            added.Add(recipientActivity.Phone);
                            break;
                        case MessageStatus.Unsent:
                            recipientActivity.DraftMMSCount += 1;
                            added.Add(recipientActivity.Phone);
                            break;
                    }
                }
            }

            // Sorted by TotalCount, highest first, and appended to the store's phone list.
            ds.AnalyticsPhones.AddRange(dictionary.Values.OrderByDescending(a => a.TotalCount));
        }

        /// <summary>
        /// Case-insensitive test for whether a source names one of the three supported messaging
        /// apps.
        /// </summary>
        private static bool IsSourceKnown(Field<string> source)
        {
            if (source.HasContent)
            {
                if (source.Value.ToLower().Contains("whatsapp") || source.Value.ToLower().Contains("skype") || source.Value.ToLower().Contains("blackberry messenger"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives the canonical app name used to match sources and contact categories. Unsupported
        /// types throw.
        /// </summary>
        private static string AnalyticsActivityTypeToString(ActivityType type)
        {
            switch (type)
            {
                case ActivityType.WhatsApp:
                    return "WhatsApp";
                case ActivityType.Skype:
                    return "Skype";
                case ActivityType.BlackBerryMessenger:
                    return "BlackBerry Messenger";
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Looks up the record by phone ending and keeps the longest normalized form seen as its
        /// display Phone. For example, "5550102000" followed by "+1 555 010 2000" under a
        /// 10-character ending leaves Phone as "15550102000".
        /// </summary>
        private static AnalyticsActivityPhone GetOrCreatePhone(IDictionary<string, AnalyticsActivityPhone> analyticsActivityPhones, string phoneNumber)
        {
            // The ?? guard is a fallback; NormalizePhoneNumber already returns the empty string
            // for null or empty input.
            var normalized = NormalizePhoneNumber(phoneNumber) ?? string.Empty;
            var key = GetPhoneEnding(normalized);

            AnalyticsActivityPhone analyticsActivityPhone;
            analyticsActivityPhones.TryGetValue(key, out analyticsActivityPhone);
            if (analyticsActivityPhone == null)
            {
                analyticsActivityPhone = new AnalyticsActivityPhone
                {
                    Phone = normalized,
                };
                analyticsActivityPhones.Add(key, analyticsActivityPhone);
            }
            else if (analyticsActivityPhone.Phone.Length < normalized.Length)
            {
                // Replacing the stored Phone with a longer form keeps the most complete number,
                // such as one with a country code.
                analyticsActivityPhone.Phone = normalized;
            }

            return analyticsActivityPhone;
        }

        /// <summary>
        /// Same longest-form rule as GetOrCreatePhone, kept in the first PhoneEntries item. Callers
        /// pass numbers that are already normalized, so this method only truncates for the key.
        /// </summary>
        private static AnalyticsActivity GetOrCreateActivityPhone(IDictionary<string, AnalyticsActivity> phoneToActivity, string phoneNumber)
        {
            var phone = phoneNumber ?? string.Empty;
            var key = GetPhoneEnding(phone);

            AnalyticsActivity analyticsActivity;
            phoneToActivity.TryGetValue(key, out analyticsActivity);

            if (analyticsActivity == null)
            {
                var phoneNumberEntry = new PhoneNumber(phone) { Deleted = DeletedState.Intact };
                analyticsActivity = new AnalyticsActivity();
                analyticsActivity.PhoneEntries.Add(phoneNumberEntry);
                phoneToActivity.Add(key, analyticsActivity);
            }
            else if (analyticsActivity.PhoneEntries[0].Value.Value.Length < phone.Length)
            {
                // The entry is replaced rather than edited, and PhoneEntries is cleared so it
                // keeps exactly one entry.
                var phoneNumberEntry = new PhoneNumber(phone) { Deleted = DeletedState.Intact };
                analyticsActivity.PhoneEntries.Clear();
                analyticsActivity.PhoneEntries.Add(phoneNumberEntry);
            }

            return analyticsActivity;
        }


        /// <summary>
        /// Looks up by exact string, so callers must normalize first. Null becomes the empty string
        /// so it can serve as a dictionary key.
        /// </summary>
        private static AnalyticsActivity GetOrCreateActivityEmail(IDictionary<string, AnalyticsActivity> emailAddressToActivity, string emailAddress)
        {
            var email = emailAddress ?? string.Empty;

            AnalyticsActivity analyticsActivity;
            emailAddressToActivity.TryGetValue(email, out analyticsActivity);

            if (analyticsActivity != null)
            {
                return analyticsActivity;
            }
            var emailAddressEntry = new EmailAddress(email) { Deleted = DeletedState.Intact };
            analyticsActivity = new AnalyticsActivity();
            analyticsActivity.EmailEntries.Add(emailAddressEntry);
            emailAddressToActivity.Add(email, analyticsActivity);

            return analyticsActivity;
        }


        /// <summary>
        /// Raw identifiers are used unchanged as keys and stored as a UserID entry. Null maps to
        /// the empty string.
        /// </summary>
        private static AnalyticsActivity GetOrCreateActivityOther(IDictionary<string, AnalyticsActivity> otherToActivity, string other)
        {
            var otherValue = other ?? string.Empty;

            AnalyticsActivity analyticsActivity;
            otherToActivity.TryGetValue(otherValue, out analyticsActivity);

            if (analyticsActivity != null)
            {
                return analyticsActivity;
            }
            var userIDEntry = new UserID(otherValue) { Deleted = DeletedState.Intact };
            analyticsActivity = new AnalyticsActivity();
            analyticsActivity.OtherEntries.Add(userIDEntry);
            otherToActivity.Add(otherValue, analyticsActivity);

            return analyticsActivity;
        }

        /// <summary>
        /// Creates a record of the app-specific subtype via BuildType on first sight of a value. A
        /// null value would make TryGetValue throw, since dictionary keys cannot be null.
        /// </summary>
        private static AnalyticsActivityOther GetOrCreateOther(IDictionary<string, AnalyticsActivityOther> dictionary, string value, ActivityType type)
        {
            AnalyticsActivityOther analyticsActivityOther;
            dictionary.TryGetValue(value, out analyticsActivityOther);
            if (analyticsActivityOther == null)
            {
                analyticsActivityOther = AnalyticsActivityOther.BuildType(type);
                analyticsActivityOther.Value = value;
                dictionary.Add(value, analyticsActivityOther);
            }

            return analyticsActivityOther;
        }

        /// <summary>
        /// The Account is fixed when the record is created. Within CreateEmails each dictionary
        /// belongs to one account, so it always matches.
        /// </summary>
        private static AnalyticsActivityEmail GetOrCreateEmail(IDictionary<string, AnalyticsActivityEmail> dictionary, string email, string account)
        {
            AnalyticsActivityEmail analyticsActivity;
            dictionary.TryGetValue(email, out analyticsActivity);

            if (analyticsActivity == null)
            {
                analyticsActivity = new AnalyticsActivityEmail
                {
                    Email = email,
                    Account = account,
                };
                dictionary.Add(email, analyticsActivity);
            }

            return analyticsActivity;
        }

        /// <summary>
        /// Display name for a type: a localized resource string for BlackBerryMessenger, the enum
        /// name for any other type.
        /// </summary>
        public static string ActivityTypeToString(ActivityType activityType)
        {
            if (activityType == ActivityType.BlackBerryMessenger)
                return ResourceService.GetString("GlobalBlackBerryMessenger");

            return activityType.ToString();
        }

        /// <summary>
        /// Type comparisons are exact, so a subclass of a listed type falls through to the empty
        /// string.
        /// </summary>
        public static string GetPluralName(Type type)
        {
            if (type == typeof(AnalyticsActivity))
                return ResourceService.GetString("ActivityAnalytics");
            if (type == typeof(AnalyticsActivityPhone))
                return ResourceService.GetString("AnalyticsPhones");
            if (type == typeof(AnalyticsActivityWhatsApp))
                return ResourceService.GetString("GlobalAnalytics") + " WhatsApp";
            if (type == typeof(AnalyticsActivityBlackBerryMessenger))
                return ResourceService.GetString("GlobalAnalytics") + " " + ResourceService.GetString("GlobalBlackBerryMessenger");
            if (type == typeof(AnalyticsActivityEmail))
                return ResourceService.GetString("AnalyticsEmails");
            if (type == typeof(AnalyticsActivitySkype))
                return ResourceService.GetString("GlobalAnalytics") + " Skype";

            return string.Empty;
        }

        /// <summary>
        /// Strips common phone punctuation and whitespace and keeps digits, '*' and '#'. For
        /// example, "+1 (555) 010-2000" becomes "15550102000". Null or empty input yields the empty
        /// string.
        /// </summary>
        public static string NormalizePhoneNumber(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            var result = new StringBuilder();
            // A single character outside the allowed set aborts normalization, so identifiers such
            // as user names or addresses pass through unchanged and are keyed by their full text.
            foreach (char c in str)
            {
                switch (c)
                {
                    case '-':
                    case '+':
                    case ' ':
                    case '(':
                    case ')':
                        // ignore these
                        break;
                    case '*':
                    case '#':
                        result.Append(c);
                        break;
                    default:
                        if (Char.IsWhiteSpace(c))
                        {
                            break;
                        }
                        else if (c >= '0' && c <= '9')
                        {
                            result.Append(c);
                            break;
                        }
                        else
                        {
                            // unknown char, return unmodified string (probably not actually a phone number!)
                            return str;
                        }
                }
            }

            // Reached only when every character was dropped or kept. Input made only of separators
            // yields the empty string.
            return result.ToString();
        }

        /// <summary>
        /// Returns the first address-like match, lower-cased, so a display name wrapping an address
        /// reduces to the bare address. A string with no match is lower-cased whole, and null
        /// becomes empty.
        /// </summary>
        public static string NormalizeEmailAddress(string str)
        {
            if (str != null)
            {
                var m = EmailRegex.Match(str);
                if (m.Success)
                {
                    var candidateMatch = m.Value;
                    return candidateMatch.ToLower();
                }
            }
            else
            {
                return string.Empty;
            }

            // Fallback for text without a recognizable address, still lower-cased so lookups
            // ignore case.
            return str.ToLower();
        }

        /// <summary>
        /// Returns the last PhoneDigitsFromEnd characters. A shorter string, for example "123" with
        /// 9, is returned whole. A negative setting makes Substring throw, and null input is not
        /// handled.
        /// </summary>
        public static string GetPhoneEnding(string str)
        {
            if (str.Length >= PhoneDigitsFromEnd)
            {
                return str.Substring(str.Length - PhoneDigitsFromEnd);
            }
            return str;
        }

    }
}
