/*
 * Parses tagged text exports into lists of type/value pairs. A file node's stream is read as
 * UTF-16 text, optional discard patterns strip unwanted text, and the result is split into records
 * at each match of a separator regex the caller supplies. Inside a record, each line of the form
 * name= or name(size)= becomes one pair. A second form handles inline sub-entries such as
 * <type,size> followed by exactly size characters. The remaining helpers turn fixed-format date,
 * time and HHMMSS duration strings into nullable values, returning null instead of throwing on bad
 * input.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Data.Files;

namespace Parser
{
    public class BaseParser
    {
        protected static readonly Regex CharsRegex = new Regex(@"\w+");
        protected static readonly Regex DigitRegex = new Regex(@"\d+");
        protected static readonly Regex EndOfLineRegex = new Regex(@"[^\r\n]*[\r\n]*", RegexOptions.Singleline);

        /// <summary>
        /// An entry header ends either in "(n)=", which gives the length of its value, or in a
        /// plain "=" with no size; for example it matches "Name(5)=" in "Name(5)=Alice".
        /// </summary>
        public static readonly Regex EntryRegex = new Regex(@"(?([^#\d]+)(.*?((\(\d+\)=)|([^\(][^\)]=))))");
        /// <summary>
        /// A value without a size: everything up to the next line break or the end of the text.
        /// </summary>
        protected static readonly Regex EntryDataRegex = new Regex(@"(.*?)(?=((\r\n|\n)|$))");

        /// <summary>
        /// A sub-entry header such as "&lt;Phone,3&gt;", which names a type and the exact length of
        /// the value that follows it.
        /// </summary>
        protected static readonly Regex SubEntryRegex = new Regex(@"(<\b\w+\s*,\s*\d+\s*>)");
        protected static readonly Regex SubEntryDataRegex = new Regex(@"(.*?)(?=(<|(\r\n|\n)|$))");

        protected static readonly Regex EntryNumRegex = new Regex(@"#\s*\d+");
        protected static readonly Regex EntryMixRegex = new Regex(@"Entry\s*\#\s*\d+");

        protected static readonly String[] NumberDiscardPattern = new[]
                       {
                           String.Format(@"^(.*?)((?={0})|((?!={0})(?={1}$)))",
                                         @"#\s*\d+", NewLinePattern)
                       };

        /// <summary>
        /// This is set after the discard patterns above, so it is still null when they are
        /// formatted. It matches CRLF and LF line ends alike, whatever the platform's own.
        /// </summary>
        protected static String NewLinePattern = @"\r?\n";

        /// <summary>
        /// Removes the text before the first "Entry #n" marker, ignoring case. With Singleline and
        /// no Multiline, ^ anchors only at the very start, so "Header\r\nEntry #1\r\nName=A"
        /// becomes "Entry #1\r\nName=A".
        /// </summary>
        protected static readonly String[] EntryDiscardPattern = new[]
                       {
                           String.Format(@"^(.*?)((?={0})|((?!={0})(?={1}$)))",
                                         @"Entry\s*\#\s*\d+",NewLinePattern)
                       };

        /// <summary>
        /// Parses one item starting at idx and returns the index where the next item starts, or -1
        /// when no item can be read there.
        /// </summary>
        public delegate int ParseDelegate(String entry, int idx, out String type, out String data);

        public static IList<KeyValuePair<String, String>> FetchSubEntryDataType(String subEntryData, int startIdx = 0)
        {
            return FetchDataType(subEntryData, startIdx, ParseSubEntry);
        }

        public static IList<KeyValuePair<String, String>> FetchEntryDataType(String subEntryData, int startIdx)
        {
            return FetchDataType(subEntryData, startIdx, ParseEntry);
        }

        /// <summary>
        /// Example: at the start of "Name(5)=Alice\r\n", the header "Name(5)=" gives type "Name"
        /// and size 5. The value starts at 8, and since 8 + 5 &lt; 15 the value is "Alice" and the
        /// index moves to 13; the trailing "\r\n" is then skipped and 15 is returned. If the size
        /// is absent, cannot be parsed, or would reach or pass the end of the text, the value runs
        /// to the next line break instead.
        /// </summary>
        protected static int ParseEntry(String entry, int startIdx, out String outType, out String outData)
        {
            String size;
            startIdx = ParseTypeSize(entry, startIdx, EntryRegex, CharsRegex, DigitRegex, out outType, out size);
            if (0 > startIdx)
            {
                outData = null;
                return -1;
            }

            int sizeOfData;
            if (!String.IsNullOrEmpty(size) && int.TryParse(size, out sizeOfData) && startIdx + sizeOfData < entry.Length)
            {
                outData = entry.Substring(startIdx, sizeOfData);
                startIdx += sizeOfData;
            }
            else
            {
                outData = EntryDataRegex.Match(entry, startIdx).ToString();
                startIdx += outData.Length;
            }
            // Skips whatever is left of the current line plus its line breaks, so the next call
            // starts on the following line; this also drops any text after a sized value on the
            // same line.
            return startIdx + EndOfLineRegex.Match(entry, startIdx).Length;
        }

        /// <summary>
        /// Reads "&lt;type,size&gt;" and then exactly size characters. Unlike ParseEntry it has no
        /// fallback, so a missing size or a value running past the end returns -1. Example:
        /// "&lt;Phone,3&gt;123" gives type "Phone" and value "123", and returns 12.
        /// </summary>
        protected static int ParseSubEntry(String subEntry, int startIdx, out String outType, out String outData)
        {
            outData = null;
            String outSize;
            startIdx = ParseTypeSize(subEntry, startIdx, SubEntryRegex, CharsRegex, DigitRegex, out outType, out outSize);
            if (0 > startIdx)
            {
                return -1;
            }

            int sizeOfData = 0;
            if (!String.IsNullOrEmpty(outSize) && int.TryParse(outSize, out sizeOfData))
            {
                if (startIdx + sizeOfData > subEntry.Length)
                {
                    return -1;
                }
                outData = subEntry.Substring(startIdx, sizeOfData);
            }
            else
            {
                return -1;
            }

            return startIdx + outData.Length;
        }

        /// <summary>
        /// Calls parseDel repeatedly from startIdx, each call resuming where the last one ended,
        /// and stops at the end of the text or at the first index that is zero or negative. Pairs
        /// whose value is null or empty are dropped, so an entry such as "Name=" with nothing after
        /// it adds nothing.
        /// </summary>
        protected static IList<KeyValuePair<String, String>> FetchDataType(String subEntryData, int startIdx, ParseDelegate parseDel)
        {
            var lstDataType = new List<KeyValuePair<string, string>>();

            // A null delegate, empty text, or a start index outside the text all give an empty
            // list.
            if (parseDel == null || String.IsNullOrEmpty(subEntryData) || 0 > startIdx || startIdx >= subEntryData.Length)
            {
                return lstDataType;
            }

            // Parsing starts at startIdx, which is first checked for range.
            for (int idx = startIdx; idx < subEntryData.Length && idx >= 0; )
            {
                String type, data;
                idx = parseDel(subEntryData, idx, out type, out data);

                if (0 >= idx)
                {
                    break;
                }

                if (!String.IsNullOrEmpty(data))
                {
                    lstDataType.Add(new KeyValuePair<string, string>(type, data));
                }
            }
            return lstDataType;
        }

        /// <summary>
        /// Finds the next header at or after startIdx, skipping any text before it. It takes the
        /// first word in the header as the type and the first run of digits in the header as the
        /// size, which is empty when there is none. Returns the index just past the header, or -1
        /// when no header or no word is found.
        /// </summary>
        private static int ParseTypeSize(String entry, int startIdx, Regex entryRegex, Regex typeRegex,
                                 Regex sizeRegex, out String outType, out String outSize)
        {
            outType = outSize = null;
            if (String.IsNullOrEmpty(entry) || 0 > startIdx || entry.Length < startIdx ||
                typeRegex == null || typeRegex == null || sizeRegex == null)
            {
                return -1;
            }

            Match entryMatch = entryRegex.Match(entry, startIdx);
            if (!entryMatch.Success)
            {
                return -1;
            }

            Match typeMatch = typeRegex.Match(entryMatch.Value);
            if (!typeMatch.Success)
            {
                return -1;
            }

            outSize = sizeRegex.Match(entryMatch.Value).ToString();

            outType = typeMatch.Value;
            return entryMatch.Index + entryMatch.Length;
        }

        /// <summary>
        /// Reads the node as UTF-16, applies the discard patterns in order, then splits the text
        /// into records.
        /// </summary>
        public static IList<IList<KeyValuePair<String, String>>> ParseFile(Node file,
            Regex entryRegex, IList<String> discardPattern)
        {
            string data = GetStringFromNode(file, Encoding.Unicode);
            return ParseString(DiscardLines(data, discardPattern), entryRegex);
        }

        /// <summary>
        /// Rewinds the node's stream to the start before reading, so earlier reads of it do not
        /// shorten the result.
        /// </summary>
        public static string GetStringFromNode(Node file, System.Text.Encoding encoding)
        {
            file.Data.Seek(0, SeekOrigin.Begin);
            string data;
            using (var reader = new StreamReader(file.Data, encoding))
            {
                data = reader.ReadToEnd();
            }
            return data;
        }

        public static IList<IList<KeyValuePair<String, String>>> ParseFile(Node file, Regex entryRegex)
        {
            string data = GetStringFromNode(file, Encoding.Unicode);
            return ParseString(data, entryRegex);
        }

        public static IList<IList<KeyValuePair<String, String>>> ParseString(String data,
             Regex entryRegex, IList<String> discardPattern)
        {
            return ParseString(DiscardLines(data, discardPattern), entryRegex);
        }

        /// <summary>
        /// Each record begins after a match of entryRegex and any line breaks that follow it. Its
        /// entries are then read with ParseEntry until one fails, and the search for the next
        /// separator resumes at that position. A record in which no entry could be read adds
        /// nothing.
        /// </summary>
        public static IList<IList<KeyValuePair<String, String>>> ParseString(String data, Regex entryRegex)
        {
            var retVal = new List<IList<KeyValuePair<string, string>>>();
            if (String.IsNullOrEmpty(data))
            {
                return retVal;
            }

            try
            {
                for (int idx = 0; idx < data.Length && idx >= 0;)
                {
                    idx = MoveIndexPast(data, idx, entryRegex, true);
                    if (0 >= idx)
                    {
                        break;
                    }

                    List<KeyValuePair<string, string>> entriesLst;
                    idx = GenerateEntriesList(data, idx, entryRegex, out entriesLst);
                    if (entriesLst != null)
                    {
                        retVal.Add(entriesLst);
                    }
                }
            }
            catch
            {
                // Any exception ends parsing, and the records gathered so far are returned.
                return retVal;
            }

            return retVal;
        }

        private static int GenerateEntriesList(String data, int index, Regex entryRegex,
                                               out List<KeyValuePair<string, string>> entriesLst)
        {
            entriesLst = null;
            String entryStr, entryData;
            int newIndex = -1;

            while (index < data.Length && index >= 0)
            {
                newIndex = ParseEntry(data, index, out entryStr, out entryData);
                if (0 >= newIndex)
                {
                    break;
                }

                index = newIndex;
                if (entriesLst == null)
                {
                    entriesLst = new List<KeyValuePair<string, string>>();
                }
                if (!String.IsNullOrEmpty(entryStr))
                {
                    entriesLst.Add(new KeyValuePair<string, string>(entryStr, entryData));
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the index just past the next match at or after index, also skipping any
        /// following run of CR and LF when countNewLine is set; returns -1 when there is no match
        /// or the input is unusable.
        /// </summary>
        private static int MoveIndexPast(String data, int index, Regex regex, bool countNewLine)
        {
            if (String.IsNullOrEmpty(data) || 0 > index || data.Length < index || regex == null)
            {
                return -1;
            }

            Match match = regex.Match(data, index);
            if (match.Success)
            {
                int newIndex = match.Index + match.Length;
                return countNewLine
                    ? newIndex + (new Regex(@"[\r\n]*").Match(data, newIndex).ToString().Length)
                    : newIndex;
            }
            return -1;
        }

        /// <summary>
        /// Applies each pattern in list order to the result of the previous one and deletes all of
        /// its matches; case is ignored and . also matches line breaks.
        /// </summary>
        private static String DiscardLines(String data, IList<String> discardPattern)
        {
            if (!String.IsNullOrEmpty(data) && discardPattern != null)
            {
                foreach (var pattern in discardPattern)
                {
                    data = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline).Replace(data, "");
                }
            }
            return data;
        }

        /// <summary>
        /// Accepts only a date no longer than its format that parses exactly with that format under
        /// the current culture, and returns just the date part; anything else gives null.
        /// </summary>
        public static DateTime? ParseDate(String date, String dateFormat)
        {
            if (String.IsNullOrEmpty(date) || String.IsNullOrEmpty(dateFormat) || date.Length > dateFormat.Length)
            {
                return null;
            }

            DateTime result;
            if (!DateTime.TryParseExact(date, dateFormat, null, System.Globalization.DateTimeStyles.None, out result))
            {
                return null;
            }
            return result.Date;
        }

        public static TimeSpan? ParseTime(String time, String timeFormat)
        {
            // Example: "093015" with format "HHmmss" passes the length check and parses to
            // 09:30:15.
            if (String.IsNullOrEmpty(time) || String.IsNullOrEmpty(timeFormat) || time.Length > timeFormat.Length)
            {
                return null;
            }

            DateTime result;
            if (!DateTime.TryParseExact(time, timeFormat, null, System.Globalization.DateTimeStyles.None, out result))
            {
                return null;
            }
            // Returns only the time of day of the parsed DateTime.
            return result.TimeOfDay;
        }

        /// <summary>
        /// Needs both parts to parse; if either one fails, the whole result is null.
        /// </summary>
        public static DateTime? ParseDateTime(String date, String dateFormat, String time, String timeFormat)
        {
            var datePart = ParseDate(date, dateFormat);
            var timePart = ParseTime(time, timeFormat);

            if (datePart != null && timePart != null)
            {
                DateTime result = datePart.Value;
                // Only the hours, minutes and seconds of the time part are used.
                datePart = new DateTime(result.Year, datePart.Value.Month, datePart.Value.Day, timePart.Value.Hours, timePart.Value.Minutes, timePart.Value.Seconds);
            }
            else
            {
                datePart = null;
            }
            return datePart;
        }

        /// <summary>
        /// Expects exactly six characters as HHMMSS; for example "013005" gives 1 hour, 30 minutes
        /// and 5 seconds. Each pair must parse as a number, and the minute and second pairs are
        /// range-checked.
        /// </summary>
        public static TimeSpan? ParseDuration(String duration)
        {
            if(String.IsNullOrEmpty(duration) || duration.Length != 6)
            {
                return null;
            }

            int hours = 0, minutes = 0, seconds=0;
            // Two characters such as "-1" parse as a negative number, which this check turns away.
            if (!int.TryParse(duration.Substring(0, 2), out hours) || 0 > hours)
            {
                return null;
            }

            if (!int.TryParse(duration.Substring(2, 2), out minutes) || 0 > minutes || 60 < minutes)
            {
                return null;
            }

            if (!int.TryParse(duration.Substring(4, 2), out seconds) || 0 > seconds || 60 < seconds)
            {
                return null;
            }

            return new TimeSpan(hours, minutes, seconds);
        }
    }
}
