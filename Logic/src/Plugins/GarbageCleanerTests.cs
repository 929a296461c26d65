/*
 * Two of the scoring tests used by the garbage cleaner. Each is first fed intact models through
 * AddModel to build a reference set, and TestModel then scores a candidate against it.
 * TimeStampTest tracks the earliest and latest time seen and gives up to two points.
 * ContactPartyTest collects normalized party and contact identifiers and gives one point when a
 * candidate shares any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Fields;
using Data.Models;
using Data.Models.ContactModels;
using Utils.Types;

namespace Logic.Plugins
{
    internal class TimeStampTest : IGarbageTest
    {
        #region HARD_CODED LIMITS
        private const long HARDCODED_MIN_YEAR = 2005;
        private const long HARDCODED_MAX_YEAR = 2017;
        #endregion

        public TimeStampTest()
        {
            _maxTicksValue = 0;
            _minTicksValue = 0;
            _init = false;
        }

        /// <summary>
        /// The accepted range is the seen span widened by half its width on each side, so min 100
        /// and max 200 ticks give 50 to 250. Before any AddModel call both are 0, and only tick 0
        /// is in range.
        /// </summary>
        internal long MaxTicks { get { return _maxTicksValue + (_maxTicksValue - _minTicksValue) / 2; } }
        internal long MinTicks { get { return _minTicksValue - (_maxTicksValue - _minTicksValue) / 2; } }

        public void AddModel(Model model)
        {
            var timeLineModel = model as TimeLineModel;
            if (timeLineModel != null && timeLineModel.IsTimeModel)
            {
                // This assumes the time field holds a TimeStamp, and the cast fails on any other
                // type.
                var timestamp = (TimeStamp)timeLineModel.GetTimeLineFieldValue(TimeLineFields.Time);
                AddTimeStampValue(timestamp.Value);
            }
        }

        private void AddTimeStampValue(DateTimeOffset timestamp)
        {
            long ticks = timestamp.Ticks;
            // The first value sets both bounds, so a later value can move only one of them and
            // else-if is enough.
            if (!_init)
            {
                _init = true;
                _maxTicksValue = ticks;
                _minTicksValue = ticks;
            }
            else
            {
                if (ticks < _minTicksValue)
                    _minTicksValue = ticks;
                else if (ticks > _maxTicksValue)
                    _maxTicksValue = ticks;
            }
        }

        /// <summary>
        /// Returns 0 for non-time models and for missing or non-TimeStamp values. Otherwise it
        /// gives one point for falling within the widened range and one for a year from 2005 to
        /// 2017 inclusive.
        /// </summary>
        public int TestModel(Model model)
        {
            var timeLineModel = model as TimeLineModel;
            if (timeLineModel == null || !timeLineModel.IsTimeModel)
                return 0;

            var value = timeLineModel.GetTimeLineFieldValue(TimeLineFields.Time);
            if (value == null)
                return 0;

            var timestamp = value as TimeStamp;
            if (timestamp == null)
                return 0;

            var score = 0;

            if (timestamp.Value.Ticks <= MaxTicks && timestamp.Value.Ticks >= MinTicks)
                score++;

            // The year is taken from the DateTimeOffset in its own offset.
            if (timestamp.Value.Year <= HARDCODED_MAX_YEAR && timestamp.Value.Year >= HARDCODED_MIN_YEAR)
                score++;

            return score;
        }

        private long _maxTicksValue;
        private long _minTicksValue;
        private bool _init;
    }

    internal class ContactPartyTest : IGarbageTest
    {
        private readonly HashSet<string> _commIdentifiers;
        /// <summary>
        /// These separators are dropped before comparing, together with any whitespace.
        /// </summary>
        private readonly HashSet<char> _charsToRemove = new HashSet<char>
        {
            '+', '-', ' ', '(', ')'
        };

        public ContactPartyTest()
        {
            _commIdentifiers = new HashSet<string>();
        }

        /// <summary>
        /// Strips separators and whitespace. All-digit results longer than five keep only their
        /// last five digits, so "+12 345-678" becomes "45678", while other results are lower-cased,
        /// so "Bob Smith" becomes "bobsmith". Phone numbers that share their last five digits
        /// therefore match.
        /// </summary>
        private string NormalizeIdentifier(string value)
        {
            var sb = new StringBuilder();
            var LikelyPhoneNumber = true;
            foreach (var ch in value)
            {
                if (_charsToRemove.Contains(ch) || Char.IsWhiteSpace(ch))
                    continue;

                sb.Append(ch);
                LikelyPhoneNumber = LikelyPhoneNumber && Char.IsDigit(ch);
            }

            if (LikelyPhoneNumber && sb.Length > 5) // dirty hack for phone numbers
                return sb.ToString(sb.Length - 5, 5);

            return sb.ToString().ToLower();
        }

        /// <summary>
        /// Looks at the inner models returned by GetInnerModels(false) and adds the ContactEntry
        /// values and Party identifiers among them, skipping blank ones.
        /// </summary>
        public void AddModel(Model model)
        {
            foreach (var innerModel in model.GetInnerModels(false))
            {
                var contactEntry = innerModel as ContactEntry;
                if (contactEntry != null)
                {
                    AddIdentifier(contactEntry);
                    continue;
                }

                var party = innerModel as Party;
                if (party != null)
                {
                    AddIdentifier(party);
                }
            }
        }

        private void AddIdentifier(ContactEntry contactEntry)
        {
            if (contactEntry.Value == null || String.IsNullOrWhiteSpace(contactEntry.Value.Value))
                return;

            // Duplicates collapse, since the set keeps each normalized form once.
            _commIdentifiers.Add(NormalizeIdentifier(contactEntry.Value.Value));
        }

        private void AddIdentifier(Party party)
        {
            if (party.Identifier == null || String.IsNullOrWhiteSpace(party.Identifier.Value))
                return;

            _commIdentifiers.Add(NormalizeIdentifier(party.Identifier.Value));
        }

        /// <summary>
        /// Scores 1 as soon as any Party or ContactEntry field, single or multiple, holds an
        /// identifier already collected, and 0 otherwise. Each field is tried as a single-value
        /// field first, then as a multi-value one.
        /// </summary>
        public int TestModel(Model model)
        {
            var fields = model.GetFields();
            foreach (var kvp in fields)
            {
                if (kvp.Value.Type == typeof(Party))
                {
                    var field = kvp.Value as SingleModelField<Party>;
                    if (field != null && TestParty(field.Value))
                        return 1;

                    var field1 = kvp.Value as MultiModelField<Party>;
                    if (field1 != null && TestParties(field1))
                        return 1;

                    continue;
                }

                if (kvp.Value.Type == typeof(ContactEntry))
                {
                    var field = kvp.Value as SingleModelField<ContactEntry>;
                    if (field != null && TestContactEntry(field.Value))
                        return 1;

                    var field1 = kvp.Value as MultiModelField<ContactEntry>;
                    if (field1 != null && TestContactEntries(field1))
                        return 1;

                }
            }

            return 0;
        }

        private bool TestParty(Party party)
        {
            // Whitespace-only identifiers are not rejected here; they normalize to an empty
            // string.
            if (party == null || party.Identifier == null || party.Identifier.Value == null)
                return false;

            return _commIdentifiers.Contains(NormalizeIdentifier(party.Identifier.Value));
        }

        /// <summary>
        /// Stops at the first match, and an empty field gives false.
        /// </summary>
        private bool TestParties(IEnumerable<Party> parties)
        {
            foreach (var party in parties)
            {
                if (TestParty(party))
                    return true;
            }

            return false;
        }

        private bool TestContactEntry(ContactEntry entry)
        {
            if (entry == null || entry.Value == null || entry.Value.Value == null)
                return false;

            return _commIdentifiers.Contains(NormalizeIdentifier(entry.Value.Value));
        }

        private bool TestContactEntries(IEnumerable<ContactEntry> entries)
        {
            foreach (var entry in entries)
            {
                if (TestContactEntry(entry))
                    return true;
            }

            return false;
        }
    }
}
