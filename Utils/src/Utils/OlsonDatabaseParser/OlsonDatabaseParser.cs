using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Utils.OlsonDatabaseParser
{
    /// <summary>
    /// Reads the text files of the Olson (tz) time zone database found in a directory (africa,
    /// europe, northamerica, ...: Rule, Zone and Link lines) and makes a TimeZoneInfo per zone, named
    /// by its Olson id ("Europe/Berlin"). A zone gets the offset and daylight saving rules of its
    /// current (last) line; its rules are applied from 1970 on, grouped into one adjustment rule per
    /// run of years in which the same pair of transitions holds. The compact form that zic reads
    /// (tzdata.zi: keywords, months, days and "only"/"max" shortened, e.g. "R", "Z", "L", "O",
    /// "Su>=1", "o", "ma") is read as well.
    /// </summary>
    public class OlsonDatabaseParser
    {
        private const int FIRST_YEAR = 1970;

        private static readonly string[] Months = CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames;

        private readonly string _directory;
        private readonly Dictionary<string, List<RuleLine>> _rules = new Dictionary<string, List<RuleLine>>();
        private readonly Dictionary<string, ZoneLine> _zones = new Dictionary<string, ZoneLine>();
        private readonly Dictionary<string, string> _links = new Dictionary<string, string>();
        private List<TimeZoneInfo> _timeZones;

        public OlsonDatabaseParser(string directory)
        {
            _directory = directory;
            foreach (var file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
            {
                if (Path.GetExtension(file).Length == 0 || Path.GetExtension(file) == ".zi")
                {
                    ParseFile(file);
                }
            }
        }

        /// <summary>
        /// Every zone of the database, ordered by id. A zone whose rules .NET refuses keeps its base
        /// offset only.
        /// </summary>
        public IEnumerable<TimeZoneInfo> GetTimeZones()
        {
            return _timeZones ?? (_timeZones = _zones.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(CreateTimeZone).ToList());
        }

        /// <summary>
        /// The Olson id of a system time zone id: the id itself, or its link's target, when the
        /// database has it (as the ids are on Unix); else the CLDR windowsZones.xml mapping when the
        /// directory has that file; else the first zone with the same base offset. Null when none.
        /// </summary>
        public string GetOlsonTimeZoneByStandardName(string standardName)
        {
            if (string.IsNullOrEmpty(standardName))
            {
                return null;
            }
            if (_zones.ContainsKey(standardName))
            {
                return standardName;
            }
            string target;
            if (_links.TryGetValue(standardName, out target) && _zones.ContainsKey(target))
            {
                return target;
            }

            var mapping = Directory.GetFiles(_directory, "windowsZones.xml", SearchOption.AllDirectories).FirstOrDefault();
            if (mapping != null)
            {
                var mapZone = XDocument.Load(mapping).Descendants("mapZone")
                    .FirstOrDefault(e => (string)e.Attribute("other") == standardName && (string)e.Attribute("territory") == "001");
                if (mapZone != null)
                {
                    return ((string)mapZone.Attribute("type")).Split(' ')[0];
                }
            }

            try
            {
                var offset = TimeZoneInfo.FindSystemTimeZoneById(standardName).BaseUtcOffset;
                var zone = GetTimeZones().FirstOrDefault(z => z.BaseUtcOffset == offset);
                return zone != null ? zone.Id : null;
            }
            catch (TimeZoneNotFoundException)
            {
                return null;
            }
        }

        private void ParseFile(string file)
        {
            bool zoneContinues = false;
            string zoneName = null;
            foreach (var rawLine in File.ReadAllLines(file))
            {
                var hash = rawLine.IndexOf('#');
                var line = hash >= 0 ? rawLine.Substring(0, hash) : rawLine;
                var fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                {
                    continue;
                }

                if (IsAbbreviation(fields[0], "Rule") && fields.Length >= 10)
                {
                    zoneContinues = false;
                    List<RuleLine> set;
                    if (!_rules.TryGetValue(fields[1], out set))
                    {
                        set = _rules[fields[1]] = new List<RuleLine>();
                    }
                    set.Add(new RuleLine(fields));
                }
                else if (IsAbbreviation(fields[0], "Zone") && fields.Length >= 5)
                {
                    zoneName = fields[1];
                    _zones[zoneName] = new ZoneLine(fields[2], fields[3]);
                    zoneContinues = fields.Length > 5;
                }
                else if (IsAbbreviation(fields[0], "Link") && fields.Length >= 3)
                {
                    zoneContinues = false;
                    _links[fields[2]] = fields[1];
                }
                else if (zoneContinues && fields.Length >= 3)
                {
                    _zones[zoneName] = new ZoneLine(fields[0], fields[1]);
                    zoneContinues = fields.Length > 3;
                }
                else
                {
                    zoneContinues = false;
                }
            }
        }

        /// <summary>
        /// A keyword or name as zic takes it: any leading part of it, in any case ("R", "Rul", "RULE").
        /// </summary>
        private static bool IsAbbreviation(string text, string word)
        {
            return text.Length > 0 && word.StartsWith(text, StringComparison.OrdinalIgnoreCase);
        }

        private TimeZoneInfo CreateTimeZone(string id)
        {
            var zone = _zones[id];
            var baseOffset = ParseTime(zone.StdOff);
            var rules = new List<TimeZoneInfo.AdjustmentRule>();

            List<RuleLine> ruleSet;
            if (zone.Rules != "-" && !_rules.TryGetValue(zone.Rules, out ruleSet))
            {
                // A fixed amount of saving instead of a rule name: always in force.
                baseOffset += ParseTime(zone.Rules);
            }
            else if (zone.Rules != "-")
            {
                rules = CreateRules(_rules[zone.Rules], baseOffset);
            }

            var displayName = string.Format("(UTC{0}{1:hh\\:mm}) {2}", baseOffset < TimeSpan.Zero ? "-" : "+", baseOffset.Duration(), id);
            try
            {
                return TimeZoneInfo.CreateCustomTimeZone(id, baseOffset, displayName, id, id, rules.ToArray());
            }
            catch (ArgumentException)
            {
                return TimeZoneInfo.CreateCustomTimeZone(id, baseOffset, displayName, id);
            }
        }

        /// <summary>
        /// For each year from 1970 the rule in force that starts saving and the one that ends it;
        /// years with the same pair make one adjustment rule. The last run ends with the calendar
        /// when both of its rules run to "max".
        /// </summary>
        private static List<TimeZoneInfo.AdjustmentRule> CreateRules(List<RuleLine> ruleSet, TimeSpan baseOffset)
        {
            var result = new List<TimeZoneInfo.AdjustmentRule>();
            var lastYear = Math.Max(FIRST_YEAR, ruleSet.Max(r => Math.Max(r.From, r.To == int.MaxValue ? r.From : r.To)));

            RuleLine runStart = null, runEnd = null;
            int runFirstYear = 0;
            for (int year = FIRST_YEAR; year <= lastYear + 1; year++)
            {
                var inForce = ruleSet.Where(r => r.From <= year && year <= r.To).ToList();
                var start = inForce.LastOrDefault(r => r.Save != TimeSpan.Zero);
                var end = inForce.LastOrDefault(r => r.Save == TimeSpan.Zero);
                if (start == null || end == null)
                {
                    start = end = null;
                }

                if (start != runStart || end != runEnd)
                {
                    AddRule(result, runStart, runEnd, runFirstYear, year - 1, baseOffset);
                    runStart = start;
                    runEnd = end;
                    runFirstYear = year;
                }
            }

            var lastRunIsOpen = runStart != null && runStart.To == int.MaxValue && runEnd.To == int.MaxValue;
            AddRule(result, runStart, runEnd, runFirstYear, lastRunIsOpen ? DateTime.MaxValue.Year : lastYear + 1, baseOffset);
            return result;
        }

        private static void AddRule(List<TimeZoneInfo.AdjustmentRule> result, RuleLine start, RuleLine end, int firstYear, int lastYear,
                                    TimeSpan baseOffset)
        {
            if (start == null || end == null || lastYear < firstYear)
            {
                return;
            }

            try
            {
                result.Add(TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(
                    new DateTime(firstYear, 1, 1),
                    new DateTime(lastYear, 12, 31),
                    start.Save,
                    start.GetTransition(baseOffset, TimeSpan.Zero),
                    end.GetTransition(baseOffset, start.Save)));
            }
            catch (ArgumentException)
            {
                // .NET refuses some transitions (e.g. both on one day): the run keeps no saving.
            }
        }

        /// <summary>
        /// "2", "2:00", "-0:30", "1:00:30" and "-" (zero) as a time span; a trailing letter (w, s, u, g,
        /// z) is dropped.
        /// </summary>
        internal static TimeSpan ParseTime(string text)
        {
            text = text.TrimEnd('w', 's', 'u', 'g', 'z');
            if (text == "-" || text.Length == 0)
            {
                return TimeSpan.Zero;
            }

            var negative = text.StartsWith("-");
            var parts = text.TrimStart('-').Split(':').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            var time = new TimeSpan(parts[0], parts.Length > 1 ? parts[1] : 0, parts.Length > 2 ? parts[2] : 0);
            return negative ? time.Negate() : time;
        }

        private class ZoneLine
        {
            public ZoneLine(string stdOff, string rules)
            {
                StdOff = stdOff;
                Rules = rules;
            }

            public string StdOff { get; private set; }

            public string Rules { get; private set; }
        }

        /// <summary>
        /// Rule NAME FROM TO - IN ON AT SAVE LETTER
        /// </summary>
        private class RuleLine
        {
            private readonly int _month;
            private readonly string _on;
            private readonly string _at;

            public RuleLine(string[] fields)
            {
                From = ParseYear(fields[2], 0);
                To = IsAbbreviation(fields[3], "only") ? From : ParseYear(fields[3], From);
                _month = Array.FindIndex(Months, m => m.Length > 0 && IsAbbreviation(fields[5].Substring(0, Math.Min(3, fields[5].Length)), m)) + 1;
                _on = fields[6];
                _at = fields[7];
                Save = ParseTime(fields[8]);
            }

            public int From { get; private set; }

            public int To { get; private set; }

            public TimeSpan Save { get; private set; }

            private static int ParseYear(string text, int from)
            {
                if (text.Length > 1 && IsAbbreviation(text, "maximum"))
                {
                    return int.MaxValue;
                }
                if (text.Length > 1 && IsAbbreviation(text, "minimum"))
                {
                    return 0;
                }
                return int.Parse(text, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// The transition in local time: .NET wants the start of saving in standard time and its
            /// end in daylight time, so a time given in universal (u) or standard (s) time is moved
            /// by the base offset and the saving in force before it (savingBefore). "lastSun" is the
            /// last Sunday; "Sun>=8" the first Sunday from the 8th (the second); "Sun&lt;=25" the
            /// last one up to the 25th, taken as the week it falls in.
            /// </summary>
            public TimeZoneInfo.TransitionTime GetTransition(TimeSpan baseOffset, TimeSpan savingBefore)
            {
                var time = ParseTime(_at);
                if (_at.EndsWith("u") || _at.EndsWith("g") || _at.EndsWith("z"))
                {
                    time += baseOffset + savingBefore;
                }
                else if (_at.EndsWith("s"))
                {
                    time += savingBefore;
                }
                var ticks = ((time.Ticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay;
                var timeOfDay = new DateTime(1, 1, 1).AddTicks(ticks);

                int day;
                if (int.TryParse(_on, NumberStyles.Integer, CultureInfo.InvariantCulture, out day))
                {
                    return TimeZoneInfo.TransitionTime.CreateFixedDateRule(timeOfDay, _month, day);
                }
                if (_on.StartsWith("last"))
                {
                    return TimeZoneInfo.TransitionTime.CreateFloatingDateRule(timeOfDay, _month, 5, ParseDayOfWeek(_on.Substring(4)));
                }

                var isAfter = _on.Contains(">=");
                var parts = _on.Split(new[] { ">=", "<=" }, StringSplitOptions.None);
                var bound = int.Parse(parts[1], CultureInfo.InvariantCulture);
                var week = isAfter ? (bound - 1) / 7 + 1 : Math.Max(1, (bound - 7) / 7 + 1);
                return TimeZoneInfo.TransitionTime.CreateFloatingDateRule(timeOfDay, _month, Math.Min(week, 5), ParseDayOfWeek(parts[0]));
            }

            private static DayOfWeek ParseDayOfWeek(string text)
            {
                return (DayOfWeek)Array.FindIndex(CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedDayNames,
                    d => IsAbbreviation(text.Substring(0, Math.Min(3, text.Length)), d));
            }
        }
    }
}
