using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using System.Text.RegularExpressions;
using Data.Files;
using System;
using Data.Models;
using Data.Models.LocationModels;

namespace ContactsXref
{
    /// <summary>
    /// Base for the lookup tables that map a normalized identifier to one contact; subclasses
    /// decide how raw values are normalized.
    /// </summary>
    abstract class XRefContactCollection
    {
        /// <summary>
        /// Keyed by the normalized value only, so two raw spellings that normalize alike share one
        /// entry.
        /// </summary>
        readonly Dictionary<string, Contact> _contactsDict;

        /// <summary>
        /// Makes the normalized key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        protected abstract string NormalizeKey(string key);

        protected XRefContactCollection()
        {
            _contactsDict = new Dictionary<string, Contact>();
        }

        /// <summary>
        /// Adds a contact to the collection, keeping the better of the two 
        /// if we already have a contact with the same key.
        /// </summary>
        /// <param name="key">The lookup value</param>
        /// <param name="contact">The contact.</param>
        public virtual void AddContact(string key, Contact contact)
        {
            // The same normalization runs on lookup in FindMatch, so both sides compare on equal
            // terms.
            var normalKey = NormalizeKey(key);

            Contact contactInDict;

            // When two contacts share a key, the newcomer wins only if BetterContact ranks it
            // higher. On a tie in deleted state, the contact added first stays.
            if (_contactsDict.TryGetValue(normalKey, out contactInDict) && !BetterContact(contact, contactInDict))
                return;

            _contactsDict[normalKey] = contact;
        }

        /// <summary>
        /// Checks to see if one contact is better than the other.
        /// Dead contacts get marked as deleted. If a contact with the same key exists but is NOT
        /// deleted, then it will displace the one that is deleted. A contact with an unknown state
        /// displaces a deleted one, and an alive contact displaces one with an unknown state.
        /// </summary>
        /// <param name="contactA">The contact A.</param>
        /// <param name="contactB">The contact B.</param>
        /// <returns></returns>
        protected bool BetterContact(Contact contactA, Contact contactB)
        {
            // if contactB doesn't exist, then any contactA is better. If contactA
            // doesn't exist, then contactB by default is better
            if (contactA == null)
                return false;

            // A null incumbent always loses, so the first real contact for a key is always stored.
            if (contactB == null)
                return true;

            // if contactA is alive and contactB isn't, return true
            if (contactA.Deleted == DeletedState.Alive && (contactB.Deleted == DeletedState.Unknown || contactB.Deleted == DeletedState.Deleted))
                return true;

            // if contactA is unknown and contactB is deleted, return true
            if (contactA.Deleted == DeletedState.Unknown && contactB.Deleted == DeletedState.Deleted)
                return true;
            
            // Equal states, and a worse newcomer, both fall through to false, which keeps the
            // existing entry.
            return false;
        }

        /// <summary>
        /// Finds the match by its key.
        /// </summary>
        /// <param name="key">The lookup key - might not be normalized.</param>
        /// <returns>The contact if found, otherwise null</returns>
        public virtual Contact FindMatch(string key)
        {
            var normalKey = NormalizeKey(key);

            // A miss returns null, never throws, so callers can try the next collection.
            if (_contactsDict.TryGetValue(normalKey, out var contact))
                return contact;

            return null;
        }
    }

    class XRefEmailCollection : XRefContactCollection
    {
        /// <summary>
        /// Makes the normalized key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        protected override string NormalizeKey(string key)
        {
            return key.Trim().ToLower();
        }
    }

    class XRefUserIdCollection : XRefContactCollection
    {
        /// <summary>
        /// Makes the normalized key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        protected override string NormalizeKey(string key)
        {
            // User IDs keep their case; only surrounding whitespace is dropped.
            return key.Trim();
        }
    }

    /// <summary>
    /// A specialized tree for finding phone number entries. Phone numbers can
    /// be in many different formats, be local (no area code) or full-length. So
    /// we need a fancy tree to make sure we always find a match for phone #'s
    /// </summary>
    class PhoneNumberTree
    {
        /// <summary>
        /// The root node.
        /// </summary>
        PhoneNumberTreeNode _root;

        /// <summary>
        /// The legal characters allowed into the phone number tree
        /// </summary>
        public static readonly char[] LEGAL_CHARS = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '*', '#' };

        /// <summary>
        /// Every character has a specific index to which it is mapped
        /// </summary>
        public static readonly Dictionary<char, int> CHAR_INDEX = new Dictionary<char, int>();

        /// <summary>
        /// A hash set of all allowed characters while scanning the digits for
        /// a string
        /// </summary>
        public static readonly HashSet<char> ALLOWED_CHARS;

        static PhoneNumberTree()
        {
            for (int i = 0; i < LEGAL_CHARS.Length; i++)
            {
                // Each legal character gets a fixed slot, 0 to 11, in every node's child array.
                CHAR_INDEX.Add(LEGAL_CHARS[i], i);
            }

            // ALLOWED_CHARS is LEGAL_CHARS plus the formatting marks that NormalizeKey skips. Any
            // other character makes a number invalid.
            ALLOWED_CHARS = new HashSet<char>(LEGAL_CHARS);
            ALLOWED_CHARS.Add('+');
            ALLOWED_CHARS.Add('-');
            ALLOWED_CHARS.Add('(');
            ALLOWED_CHARS.Add(')');
            ALLOWED_CHARS.Add(' ');
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumberTree"/> class.
        /// </summary>
        public PhoneNumberTree()
        {
            // The root never holds contacts, because only non-empty numbers reach Add.
            _root = new PhoneNumberTreeNode();
        }

        /// <summary>
        /// Adds a contact to the phone number tree.
        /// </summary>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="contact">The contact.</param>
        public void Add(string phoneNumber, Contact contact)
        {
            var currentNode = _root;
            
            // Numbers are stored last digit first, so numbers that end alike share a path. A local
            // number without an area code then lies on the path of the full number that ends with
            // it.
            foreach (var ch in phoneNumber.Reverse())
            {
                // The indexer throws for characters outside LEGAL_CHARS, so callers must pass
                // normalized keys.
                if (currentNode[ch] == null)
                {
                    currentNode = currentNode.AddChild(ch);
                }
                else
                {
                    currentNode = currentNode[ch];
                }
            }

            // Several contacts can share one node. No ranking happens here; FindMatch picks among
            // them.
            currentNode.Contacts.Add(contact);
        }

        /// <summary>
        /// Finds contacts that match an entry
        /// </summary>
        /// <param name="phoneNumber">The phone number.</param>
        /// <returns></returns>
        public List<KeyValuePair<string, Contact>> GetContacts(string phoneNumber)
        {
            // Each result pairs the contact with the number stored for it, so the caller can
            // compare lengths.
            var contacts = new List<KeyValuePair<string, Contact>>();
            var node = _root;

            // we have a reversed phone number, which we will use to traverse through nodes.
            // As we go through our traversal, we add each Contact (if any) from each node.
            // Once we're done with traversal, we will recursively walk through all contacts of 
            // child nodes so that we get a list of all viable contacts

            foreach (var ch in phoneNumber.Reverse())
            {
                // Contacts on nodes passed along the way are stored numbers that are a suffix of
                // the query. For example, stored "5551234" is found for the query "4155551234".
                foreach (var contact in node.Contacts)
                {
                    contacts.Add(new KeyValuePair<string, Contact>(node.Key, contact));
                }

                // The stored numbers share only part of the query's ending, so they are not
                // matches, and only the suffixes collected so far are returned.
                if (node[ch] == null)
                    return contacts;
                
                node = node[ch];
            }

            // The whole query was consumed, so this node and every node below it are stored
            // numbers that end with the query. This includes an exact match at this node, which
            // the loop did not add.
            contacts.AddRange(ReadTreeRecursive(node));

            return contacts;
        }

        // our private phone number node class
        private class PhoneNumberTreeNode
        {
            readonly PhoneNumberTreeNode[] _children;
            
            public List<Contact> Contacts { get; private set; }
            public string Key { get; private set; }

            public PhoneNumberTreeNode()
            {
                // Array slots line up with CHAR_INDEX. A null slot means no stored number
                // continues with that character.
                _children = new PhoneNumberTreeNode[LEGAL_CHARS.Length];
                
                for (int i = 0; i < LEGAL_CHARS.Length; i++)
                {
                    _children[i] = null;
                }

                Contacts = new List<Contact>();

                // The root keeps "", and each child's Key is its character prefixed, so the key
                // reads the number in normal order.
                Key = "";
            }

            /// <summary>
            /// Gets or sets the <see cref="PhoneNumberTreeNode"/> with the specified ch.
            /// </summary>
            /// <value>The <see cref="PhoneNumberTreeNode"/>.</value>
            /// <param name="ch">The ch.</param>
            public PhoneNumberTreeNode this[char ch]
            {
                get
                {
                    // Throws KeyNotFoundException for a character not in LEGAL_CHARS.
                    return _children[CHAR_INDEX[ch]];
                }
                private set
                {
                    _children[CHAR_INDEX[ch]] = value;
                }
            }

            /// <summary>
            /// Adds a child to this node.
            /// </summary>
            /// <param name="ch">The character to add.</param>
            /// <returns></returns>
            public PhoneNumberTreeNode AddChild(char ch)
            {
                var node = new PhoneNumberTreeNode();
                this[ch] = node;
                // The walk is reversed, so prepending restores the forward order. For example, the
                // path '4','3' under the root gives Key "34".
                node.Key = ch + Key;

                return node;
            }
        }

        /// <summary>
        /// Reads the tree recursive.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        private IEnumerable<KeyValuePair<string, Contact>> ReadTreeRecursive(
            PhoneNumberTreeNode node)
        {
            if (node != null)
            {
                // get all contacts in this node

                foreach (var c in node.Contacts)
                {
                    // Yields lazily; the caller's AddRange drains it.
                    yield return new KeyValuePair<string, Contact>(node.Key, c);
                }

                // get each child and recursively walk through it
                foreach (var ch in LEGAL_CHARS)
                {
                    // Depth-first walk in LEGAL_CHARS order, so results come out in a fixed order
                    // for a given tree.
                    foreach (var childContacts in ReadTreeRecursive(node[ch]))
                    {
                        yield return childContacts;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Phone collection that replaces the exact-key dictionary with a suffix tree. Every number is
    /// stored, and the choice between contacts happens at lookup time.
    /// </summary>
    class XRefPhoneNumberCollection : XRefContactCollection
    {
        /// <summary>
        /// The minimum number of digits before we include a phone number
        /// </summary>
        public const int MIN_DIGITS = 4;

        // the tree of phone numbers
        readonly PhoneNumberTree _pnTree;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XRefPhoneNumberCollection"/> class.
        /// </summary>
        public XRefPhoneNumberCollection()
        {
            // The base dictionary stays empty here, because both AddContact and FindMatch are
            // overridden.
            _pnTree = new PhoneNumberTree();
        }

        /// <summary>
        /// Normalizes a phone number by stripping it of spaces and other formatting
        /// marks.
        /// </summary>
        /// <param name="key">The key to normalize</param>
        /// <returns>A normalized phone number, or null if the number was invalid</returns>
        protected override string NormalizeKey(string key)
        {
            // Digits, '*' and '#' are kept, and formatting marks are dropped. Any other character,
            // such as a letter, rejects the whole number with null.
            var processedDigits = new List<char>();
            bool foundNonZeroLeadingDigit = false;

            // Leading zeros are dropped, so trunk and international prefixes fade. For example,
            // "0049 (30) 1234-5" becomes "493012345". '+' is just a formatting mark, so "+49..."
            // and "0049..." normalize alike.
            foreach (var ch in key)
            {
                if (!PhoneNumberTree.CHAR_INDEX.ContainsKey(ch))
                {
                    // if this character is not allowed, we return failure
                    if (!PhoneNumberTree.ALLOWED_CHARS.Contains(ch))
                        return null;

                    // otherwise, it's a formatting character, so we skip it and go on
                    continue;
                }

                // a character is valid. If it's 0 and we're not allowing
                // leading zeros, ignore
                if (ch != '0')
                {
                    processedDigits.Add(ch);
                    foundNonZeroLeadingDigit = true;
                }
                else if (foundNonZeroLeadingDigit)
                {
                    // Zeros after the first non-zero digit are part of the number and are kept.
                    processedDigits.Add(ch);
                }
            }

            // validate that we have at least 4 digits
            if (processedDigits.Count < MIN_DIGITS)
                return null;

            // Fewer than four kept characters, or any invalid character, yields null; this also
            // holds for "" and for all-zero input.
            return new string(processedDigits.ToArray());
        }

        /// <summary>
        /// Adds a contact to the collection, keeping the better of the two 
        /// if we already have a contact with the same key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="contact">The contact.</param>
        public override void AddContact(string key, Contact contact)
        {
            var normalKey = NormalizeKey(key);

            // Invalid or too-short numbers are dropped silently. This also covers the "" that
            // PhoneFromEmail returns for a non-numeric email.
            if (string.IsNullOrEmpty(normalKey))
                return;

            // Unlike the base class, duplicates are kept side by side in the tree node, not
            // replaced.
            _pnTree.Add(normalKey, contact);
        }

        /// <summary>
        /// Finds the match by its key.
        /// </summary>
        /// <param name="key">The lookup key - might not be normalized.</param>
        /// <returns>The contact if found, otherwise null</returns>
        public override Contact FindMatch(string key)
        {
            // see if the 'key' is actually an email adress with the phone number
            // in the beginning - if that's true, then we parse the number out first
            // and then resume the regular lookup
            var phoneFromEmail = PhoneFromEmail(key);

            // A number taken from an email's local part is used as the key as it stands, without
            // NormalizeKey.
            if (!string.IsNullOrEmpty(phoneFromEmail))
                key = phoneFromEmail;
            else
                key = NormalizeKey(key); // otherwise normalize the key

            // An invalid or too-short query never reaches the tree.
            if (string.IsNullOrEmpty(key))
                return null;

            // now do the search in the original number tree
            var possibleMatches = _pnTree.GetContacts(key);

            // No stored number shares a suffix relation with the query.
            if (possibleMatches.Count == 0)
                return null;

            // Ranking order: the longest overlap with the query wins. On equal overlap, the better
            // deleted state wins. If neither state is better, the candidate with fewer unmatched
            // extra digits wins.
            Contact bestMatch = null;
            var numDigitsInBestMatch = 0;
            var numDiffDigitsInMatch = 0;

            foreach (var pair in possibleMatches)
            {
                var matchedKey = pair.Key;
                var matchedContact = pair.Value;

                // One key is always a suffix of the other, so the shorter length is the number of
                // matching digits. For example, query "5551234" against stored "15551234" gives an
                // overlap of 7 and 1 extra digit.
                var numDigitsInMatch = Math.Min(matchedKey.Length, key.Length);
                var numDigitsDifference = (Math.Max(matchedKey.Length, key.Length) - numDigitsInMatch);

                // it's OK to replace the key if the number of digits in the matched key is
                // greater than or equal to the digits in the best match so far

                // however, if they're the same but the best match so far is better, then we skip the entry
                if (numDigitsInMatch >= numDigitsInBestMatch)
                {
                    // On equal overlap, a candidate that is not strictly better is only considered
                    // further if the current best is not strictly better either. Here bestMatch
                    // may be null, which BetterContact treats as worse.
                    if (!(numDigitsInMatch == numDigitsInBestMatch &&
                        BetterContact(bestMatch, matchedContact)))
                    {
                        // skip if number of digits are the same, the new match is not better,
                        // and it has more extra digits than the best match so far
                        if (numDigitsInMatch == numDigitsInBestMatch &&
                            !BetterContact(matchedContact, bestMatch) &&
                            numDigitsDifference > numDiffDigitsInMatch)
                            continue;

                        // When overlap, state and extra digits all tie, the later candidate in
                        // traversal order replaces the earlier one.
                        bestMatch = matchedContact;
                        numDigitsInBestMatch = numDigitsInMatch;
                        numDiffDigitsInMatch = numDigitsDifference;
                    }
                }
            }

            return bestMatch;
        }

        /// <summary>
        /// Checks to see if the key is in the format 12345678@XXX.XXX and thereby has an embedded
        /// phone number in it. We need to extract this phone number because otherwise we won't
        /// find the actual contact for this email address, because the contact base might
        /// actually have the number stored in phone number format, and not in email format.
        /// </summary>
        /// <param name="emailAddress">The email address to parse the phone number from</param>
        /// <returns>The phone number of any, or the empty string</returns>
        public static string PhoneFromEmail(string emailAddress)
        {
            // Throws on a null input, so callers must pass a string.
            var match = phoneFromEmailRegEx.Match(emailAddress);

            if (!match.Success)
                return "";

            // Only the digits before '@' are returned; the domain is discarded.
            return match.Groups[1].Value;
        }

        static readonly Regex phoneFromEmailRegEx = new Regex(@"^(\d{6,})@.+");
    }

    /// <summary>
    /// Fills in missing party names from the contact list. Call BuildContactsCollections before any
    /// Find* method, because the lookup tables start empty.
    /// </summary>
    class ContactsCrossReference
    {
        // collections for 'starting' xrefs for each different kind of contact entry
        readonly XRefContactCollection[] CALL_CONTACTS_COLLECTIONS;
        /// <summary>
        /// Each array lists the tables to try, in priority order; the first table that gives a
        /// match ends the search.
        /// </summary>
        readonly XRefContactCollection[] VOICE_MAIL_CONTACTS_COLLECTIONS;
        readonly XRefContactCollection[] SMS_CONTACTS_COLLECTIONS;
        readonly XRefContactCollection[] MMS_CONTACTS_COLLECTIONS;
        readonly XRefContactCollection[] CALENDAR_CONTACTS_COLLECTIONS;
        readonly XRefContactCollection[] CHAT_CONTACTS_COLLECTIONS;
        readonly XRefContactCollection[] IM_CONTACTS_COLLECTIONS;
        readonly XRefContactCollection[] EMAIL_CONTACTS_COLLECTIONS;
        readonly XRefContactCollection[] SHARED_FILES_CONTACTS_COLLECTIONS;

        // different types of caches to build based on contact matches
        readonly XRefPhoneNumberCollection _phoneNumberEntries;
        readonly XRefEmailCollection _emailEntries;
        readonly XRefUserIdCollection _userIdEntries;

        // contact entry types (used for fast comparisons)
        readonly Type PHONE_NUMBER_TYPE = typeof(PhoneNumber);
        readonly Type EMAIL_TYPE = typeof(EmailAddress);
        readonly Type USERID_TYPE = typeof(UserID);

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactsCrossReference"/> class.
        /// </summary>
        public ContactsCrossReference()
        {
            _phoneNumberEntries = new XRefPhoneNumberCollection();
            _emailEntries = new XRefEmailCollection();
            _userIdEntries = new XRefUserIdCollection();

            // set up the initial contact collections that we will search against for each model

            // each type of model is searched for a different kind of contact match.
            // For example, a Call party might match against all three types of match, so we 
            // put all of them in the array for that specific model. Other models include Email,
            // which does not include user IDs because email usually doesn't include the user ID value
            // NOTE: these are in ORDER! The order of the collections in the array matters - contacts in
            // earlier arrays will be matched first. For example, on the CALL_CONTACTS_COLLECTIONS, matches
            // against party phone numbers will be preferred over user IDs. User IDs will be
            // preferred over email addresses.

            CALL_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _phoneNumberEntries, _userIdEntries, _emailEntries };
            // A voicemail's sender is matched only by phone number.
            VOICE_MAIL_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _phoneNumberEntries }; // voicemail has a caller, which may match

            // for SMS and MMS we also allow a lookup of an email address, because some phones send SMS/MMS text messages
            // with that email address instead of the phone number. In these case, we use the phone number from the email
            // address for lookup, after which we may find a better match than just calling it the email

            SMS_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _phoneNumberEntries, _emailEntries, _userIdEntries }; // text message parties can either be phone number or IM
            MMS_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _phoneNumberEntries, _emailEntries }; // MMS parties must exist as from/cc/bcc to, so they're emails
            CALENDAR_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _emailEntries }; // for calendar parties, they're usually emails
            CHAT_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _phoneNumberEntries, _emailEntries, _userIdEntries }; // chat parties can match any type
            IM_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _phoneNumberEntries, _emailEntries, _userIdEntries }; // IM parties can match any type
            EMAIL_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _emailEntries, _phoneNumberEntries }; // email parties can match email first, followed by phone number (which may appear in email address)
            SHARED_FILES_CONTACTS_COLLECTIONS = new XRefContactCollection[] { _userIdEntries, _emailEntries }; // shared file owners will have user ID or email address
        }

        /// <summary>
        /// Builds the contacts collections using a list of contacts that were passed in.
        /// </summary>
        /// <param name="contacts">The contacts to ingest.</param>
        public void BuildContactsCollections(IEnumerable<Contact> contacts)
        {
            // iterate through all contacts and add each one to an XRefContactCollection
            // by finding what kinds of contact entries this contact has. For example, contacts can have both
            // phone numbers and email addresses. If they do, these will be added to both phoneNumberEntries and
            // emailEntries collections
            foreach (var contact in contacts)
            {
                // A contact with several entries is added under each of them, so it can be found
                // by any one of them.
                foreach (var entry in contact.Entries)
                {
                    // skip blank values - these can come about if we merge contacts and
                    // one of the files doesn't have an entry

                    if (entry == null || entry.Value == null || entry.Value.Value == null)
                        continue;

                    var entryType = entry.GetType();

                    // do a quick check if an entry type is object-referentially
                    // the same. Yes, these are type objects, so they can be
                    // quickly compared

                    if (entryType == PHONE_NUMBER_TYPE)
                        _phoneNumberEntries.AddContact(entry.Value.Value, contact);
                    else if (entryType == EMAIL_TYPE)
                    {
                        _emailEntries.AddContact(entry.Value.Value, contact);
                        // An email like "5551234567@..." is also indexed as a phone number, so a
                        // party known only by number can still find this contact. A non-numeric
                        // address gives "", which the phone collection ignores.
                        _phoneNumberEntries.AddContact(
                            XRefPhoneNumberCollection.PhoneFromEmail(entry.Value.Value), contact);
                    }
                    else if (entryType == USERID_TYPE)
                        _userIdEntries.AddContact(entry.Value.Value, contact);
                }
            }
        }

        /// <summary>
        /// Finds the match by using the collections that we've built on the contacts.
        /// Matches one collection of contacts to another set and attempts to find 'links'
        /// between them.
        /// </summary>
        /// <param name="calls">The calls to add more identity values to.</param>
        public void FindCallsCrossRefs(IEnumerable<Call> calls)
        {
            foreach (var call in calls)
            {
                foreach (var party in call.Parties)
                {
                    foreach (var contacts in CALL_CONTACTS_COLLECTIONS)
                    {
                        // UpdateParty returns true when the party is named or cannot be looked up,
                        // which also stops the remaining collections.
                        if (UpdateParty(party, contacts))
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the voice mail cross refs.
        /// </summary>
        /// <param name="vms">The vms to add matches to.</param>
        public void FindVoiceMailCrossRefs(IEnumerable<Voicemail> vms)
        {
            foreach (var vm in vms)
            {
                // Throws if From is null; only the wrapped value may be null, and UpdateParty
                // handles that.
                var from = vm.From.Value;

                foreach (var contacts in VOICE_MAIL_CONTACTS_COLLECTIONS)
                {
                    if (UpdateParty(from, contacts))
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the SMS cross refs.
        /// </summary>
        /// <param name="sms">The SMS messages.</param>
        public void FindSMSCrossRefs(IEnumerable<SMS> sms)
        {
            foreach (var sm in sms)
            {
                foreach (var party in sm.Parties)
                {
                    foreach (var contacts in SMS_CONTACTS_COLLECTIONS)
                    {
                        if (UpdateParty(party, contacts))
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the calendar cross refs.
        /// </summary>
        /// <param name="calEntries">The cal entries.</param>
        public void FindCalendarCrossRefs(IEnumerable<CalendarEntry> calEntries)
        {
            foreach (var calEntry in calEntries)
            {
                foreach (var attendee in calEntry.Attendees)
                {
                    foreach (var contacts in CALENDAR_CONTACTS_COLLECTIONS)
                    {
                        if (UpdateParty(attendee, contacts))
                            break;
                    }
                }
            }
        }

        public void FindChatCrossRefs(IEnumerable<Chat> chats)
        {
            foreach (var chat in chats)
            {
                foreach (var party in chat.Participants)
                {
                    foreach (var contacts in CHAT_CONTACTS_COLLECTIONS)
                    {
                        if (UpdateParty(party, contacts))
                            break;
                    }
                }

                // Messages inside a chat use the chat's collections, not the ones for standalone
                // messages.
                FindIMCrossRefsInternal(chat.Messages, CHAT_CONTACTS_COLLECTIONS);
            }
        }

        public void FindIMCrossRefs(IEnumerable<InstantMessage> messages)
        {
            FindIMCrossRefsInternal(messages, IM_CONTACTS_COLLECTIONS);
        }

        private void FindIMCrossRefsInternal(IEnumerable<InstantMessage> messages, XRefContactCollection[] collections)
        {
            foreach (var im in messages)
            {
                foreach (var party in im.To)
                {
                    foreach (var contacts in collections)
                    {
                        if (UpdateParty(party, contacts))
                            break;
                    }
                }

                // The sender is matched after the recipients, the same way.
                var from = im.From.Value;

                foreach (var contacts in collections)
                {
                    if (UpdateParty(from, contacts))
                        break;
                }
            }
        }

        public void FindMMSCrossRefs(IEnumerable<MMS> messages)
        {
            FindMMSAndEmailCrossRefsInternal(messages, MMS_CONTACTS_COLLECTIONS);
        }

        public void FindEmailCrossRefs(IEnumerable<Email> messages)
        {
            FindMMSAndEmailCrossRefsInternal(messages, EMAIL_CONTACTS_COLLECTIONS);
        }

        private void FindMMSAndEmailCrossRefsInternal(IEnumerable<MailMessage> messages, 
            XRefContactCollection[] collections)
        {
            foreach (var message in messages)
            {
                foreach (var party in message.To)
                    foreach (var contacts in collections)
                    {
                        if (UpdateParty(party, contacts))
                            break;
                    }

                foreach (var party in message.Cc)
                    foreach (var contacts in collections)
                    {
                        if (UpdateParty(party, contacts))
                            break;
                    }

                foreach (var party in message.Bcc)
                    foreach (var contacts in collections)
                    {
                        if (UpdateParty(party, contacts))
                            break;
                    }

                foreach (var contacts in collections)
                {
                    // The sender is matched last, after To, Cc and Bcc.
                    if (UpdateParty(message.From.Value, contacts))
                        break;
                }
            }
        }

        public void FindSharedFilesCrossRefs(IEnumerable<SharedFile> sharedFiles)
        {
            foreach (var sharedFile in sharedFiles)
            {
                foreach (var contacts in SHARED_FILES_CONTACTS_COLLECTIONS)
                {
                    // Owner must be non-null here; a null Owner.Value is handled by UpdateParty.
                    if (UpdateParty(sharedFile.Owner.Value, contacts))
                        break;
                }
            }
        }
        
        /// <summary>
        /// Updates a party with closure if a match is found
        /// </summary>
        /// <param name="party">The party to try and match</param>
        /// <param name="contacts">The contacts set to match to</param>
        /// <returns>True if completed, false if not - if false, then search the rest of the collections for matches</returns>
        private bool UpdateParty(Party party, XRefContactCollection contacts)
        {
            // A party that already has a name is never overwritten; only empty names are filled
            // in.
            if (party == null || party.Identifier == null || party.Identifier.Value == null ||
                party.Name.HasContent)
                return true;

            var match = contacts.FindMatch(party.Identifier.Value);

            // Returning false lets the caller try the next collection in priority order.
            if (match == null)
                return false;

            party.Name.Value = match.Name.Value;
            // Marks the name as inferred, so it can be told apart from a name the source data
            // supplied.
            party.Name.IsInferred = true;

            return true;
        }
    }
}
