/*
 * Builds call records from a call-log file. ParseFile splits the file into entries of key/value
 * pairs, and each non-empty entry fills a CallDataInfo field by field. The entry's Date and Time
 * values are then combined into one timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parser.CallLog
{
    /// <summary>
    /// The defaults stand whenever a key is absent: empty name and number, the Missed type, and
    /// null duration and time.
    /// </summary>
    public class CallDataInfo
    {
        #region ctor
        public CallDataInfo()
        {
            Name = String.Empty;
            Type = CallType.Missed;
            Number = String.Empty;
        }
        #endregion
        #region properties

        public String Name { get; set; }
        public String Number { get; set; }
        public TimeSpan? Duration { get; set; }
        public DateTime? DateTime { get; set; }
        public CallType Type { get; set; }
        #endregion
    }

    public class ReadParser : BaseParser
    {
        /// <summary>
        /// (provided data holder, file to be parsed, use) 
        /// </summary>
        public static IList<CallDataInfo> ItemsRead(Data.Files.Node file)
        {
            List<CallDataInfo> items = new List<CallDataInfo>();
            ItemsRead(file, (IList<CallDataInfo>)items);
            return items;
        }
        public static bool ItemsRead(Data.Files.Node file, IList<CallDataInfo> items)
        {
            try
            {
                IList<IList<KeyValuePair<string, string>>> entries = ParseFile(file, EntryNumRegex, (IList<string>)NumberDiscardPattern);

                // Records are added in file order. An exception stops the walk and returns false,
                // leaving earlier records in the list.
                entries.Aggregate(
                    items, 
                    (seed, list) =>
                    {
                        if (null != list && 0 < list.Count)
                        {
                            CallDataInfo evRecord = new CallDataInfo();
                            foreach (KeyValuePair<string, string> pair in list)
                                ApplyFieldData(pair.Key, pair.Value, evRecord);

                            // A missing key yields a default pair whose Value is null. Keys match
                            // ignoring case and the first match wins. The values are expected in
                            // the form 20100305 and 143000.
                            KeyValuePair<string, string> dateString = list.FirstOrDefault<KeyValuePair<string, string>>((pair) =>
                                                                                                                        0 == string.Compare(pair.Key, "Date", true)),
                                                         timeString = list.FirstOrDefault<KeyValuePair<string, string>>((pair) =>
                                                                                                                        0 == string.Compare(pair.Key, "Time", true));
                            evRecord.DateTime = ParseDateTime(dateString.Value, @"yyyyMMdd", timeString.Value, @"HHmmss");
                            seed.Add(evRecord);
                        }
                        return seed;
                    }
                );
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keys match ignoring case, and a later pair with the same key overwrites an earlier one.
        /// Pairs with an empty key or value are ignored, as is a Type value that is not an integer.
        /// </summary>
        private static void ApplyFieldData(string type, string data, CallDataInfo callDataInfo)
        {
            if (String.IsNullOrEmpty(data) || String.IsNullOrEmpty(type))
                return;

            Int32 iField = 0;
            if (0 == string.Compare(type, @"Name", true))
                callDataInfo.Name = data;

            if (0 == string.Compare(type, @"Number", true))
            {
                callDataInfo.Number = data;
            }
            else if (0 == string.Compare(type, @"Type", true) && Int32.TryParse(data, out iField))
                callDataInfo.Type = (CallType)iField;
            else if (0 == string.Compare(type, @"Duration", true))
            {
                var d = ParseDuration(data);
                // A zero-length duration is stored as null, the same as text that ParseDuration
                // cannot read.
                callDataInfo.Duration = (d.HasValue && 0.0 != d.Value.TotalSeconds) ? d : null;
            }
        }
    }
};
