/*
 * Turns a calendar export, read from a file node as UTF-16 text, into EventParseInfo records.
 * ItemsRead first takes a minute offset from a leading GmtOffset line into the per-thread field,
 * then lets ParseFile break the text into entries of key/value pairs. ApplyEntryData walks each
 * entry's pairs in order: it takes the event type from EventType pairs and joins the other pairs
 * two at a time into a field number and a value for ApplyFieldData. ParseDateTime adds the stored
 * offset to every date, so the offset must be set before any entry is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;

namespace Parser.Calendar
{
    public class ReadParser : BaseParser
    {
        #region inner variables

        /// <summary>
        /// Per thread, and set again for every file; a file with no readable GmtOffset line uses zero.
        /// </summary>
        [ThreadStatic]
        private static int iGMTOffSetInMin = 0;
        #endregion

        /// <summary>
        /// The success flag is dropped here, so a failed file and an empty file both come back as
        /// an empty list.
        /// </summary>
        public static IList<EventParseInfo> ItemsRead(Data.Files.Node file)
        {
            List<EventParseInfo> items = new List<EventParseInfo>();
            ItemsRead(file, (IList<EventParseInfo>)items);
            return items;
        }
        /// <summary>
        /// Appends to the caller's list and returns false only when something throws outside
        /// ApplyEntryData's own handler; records already appended stay in the list. Empty text
        /// returns true without adding anything.
        /// </summary>
        public static bool ItemsRead(Data.Files.Node file, IList<EventParseInfo> items)
        {

            string sFileData = String.Empty;
            sFileData = BaseParser.GetStringFromNode(file, Encoding.Unicode);
            if(String.IsNullOrEmpty(sFileData))
                return true;

            try
            {
                // Without RegexOptions.Multiline the ^ anchors at the very start of the text, and
                // .* stops at the line end, so the offset is read only when the text begins with
                // GmtOffset, in any letter case.
                String sGMTValue = new Regex(@"^GmtOffset.*", RegexOptions.IgnoreCase).Match(sFileData).ToString();
                Int32 iResult;
                // If no digits follow, the offset is reset to zero.
                iGMTOffSetInMin = Int32.TryParse(DigitRegex.Match(sGMTValue).ToString(), out iResult) ? iResult : 0;

                // Each inner list holds one entry's pairs in file order, and ApplyEntryData
                // depends on that order to pair keys with values.
                IList<IList<KeyValuePair<string, string>>> entries = ParseFile(file, EntryMixRegex, (IList<string>)EntryDiscardPattern);

                //create event from entry
                entries.Aggregate(
                    items,
                    (seed, lst) =>
                    {
                        EventParseInfo evData;
                        // Null or empty entries, and entries that ApplyEntryData rejects, are
                        // skipped; items and seed are the same list here.
                        if (null != lst && 0 < lst.Count && ApplyEntryData(lst, out evData))
                            items.Add(evData);
                        return seed;
                    });
            }
            catch
            {
                //CM/RM failed for this file.
                return false;
            }

            return true;
        }

        #region entry data processing
        /// <summary>
        /// A pair with key EventType and an accepted number sets the type. Any other pair with a
        /// key is joined with the next pair. If that partner is an EventType pair, it is consumed
        /// and the pair after it becomes the partner. If the partner has an empty key, both pairs
        /// are dropped. An entry with no accepted type still succeeds and keeps the constructor's
        /// type; an exception is logged and gives null.
        /// </summary>
        private static bool ApplyEntryData(IList<KeyValuePair<string, string>> entriesLst, out EventParseInfo evData)
        {
            evData = new EventParseInfo();

            EventType evType;
            try
            {
                var enumerator = entriesLst.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string sKey = enumerator.Current.Key;
                    string sValue = enumerator.Current.Value;

                    string sKey1 = null;
                    string sValue1 = null;
                    if (ProcessEventType(sKey, sValue, out evType))
                    {
                        //applicable event, apply discovered entry/type pair
                        evData.Type = evType;
                        continue;
                    }

                    if (!string.IsNullOrEmpty(sKey))
                    {
                        //event type not found - data is misplaced, next pair
                        if (enumerator.MoveNext())
                        {
                            sKey1 = enumerator.Current.Key;
                            sValue1 = enumerator.Current.Value;

                            //check on swapped spots
                            if (ProcessEventType(sKey1, sValue1, out evType))
                            {
                                //applicable event, apply discovered entry/type pair
                                evData.Type = evType;

                                // An EventType pair in second place with nothing after it fails
                                // the whole entry, so fields already applied are discarded.
                                if (!enumerator.MoveNext())
                                    return false;

                                sKey1 = enumerator.Current.Key;
                                sValue1 = enumerator.Current.Value;
                            }
                            else
                                if (String.IsNullOrEmpty(sKey1))
                                    continue;
                        }


                        FieldType fType;
                        string eValue;
                        // Example: (FieldType, 12) then (Text, Lunch), or the reverse order, both
                        // give field 12 with value Lunch. A last pair with no partner arrives with
                        // null in place of the second key and value.
                        if (ProcessField(sKey, sValue, sKey1, sValue1, out fType, out eValue))
                            ApplyFieldData(eValue, fType, evData);
                    }
                }
            }
            catch (Exception ex)
            {
                Services.Logger.ServiceLog.Error(String.Format("CM/ RM: Message:\r\n{0}\r\nStackTrace:\r\n{1}",
                                                 ex.Message, ex.StackTrace));
                evData = null;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Only Note, Task and Calendar numbers under a case-insensitive EventType key are
        /// accepted. Any other number, or text that is not an integer, returns false, and the
        /// caller then treats the pair like a field pair.
        /// </summary>
        private static bool ProcessEventType(string typeString, string dataString, out EventType eventType)
        {
            eventType = EventType.None;
            int iEt;
            if (0 == string.Compare(typeString, @"EventType", StringComparison.OrdinalIgnoreCase))
                if (int.TryParse(dataString, out iEt))
                    switch ((EventType)iEt)
                    {
                        case EventType.Note: // reminder
                        case EventType.Task:
                        case EventType.Calendar: // appointment
                            eventType = (EventType)iEt;
                            return true;
                        default:
                            break;
                    }

            return false;
        }
        /// <summary>
        /// If the first key is FieldType (in any case), the first value is the field number and the
        /// second value is the content. Otherwise the second value must be the number and the first
        /// value is the content. The second key is never checked, and a number that does not parse
        /// rejects the pair.
        /// </summary>
        private static bool ProcessField(string typeString1, string dataString1, string typeString2, string dataString2, out FieldType fieldType, out string fieldValue)
        {
            fieldType = FieldType.NotDefined;
            fieldValue = String.Empty;
            Int32 iField;

            if (0 == String.Compare(typeString1, @"FieldType", StringComparison.OrdinalIgnoreCase))
            {
                if (!Int32.TryParse(dataString1, out iField))
                    return false;

                fieldValue = dataString2;
            }
            else
            {
                if (!Int32.TryParse(dataString2, out iField))
                    return false;

                fieldValue = dataString1;
            }

            fieldType = (FieldType)iField;
            return true;
        }
        /// <summary>
        /// Parses exact text such as 05-03-2010, 14:30:00 with the current culture. With an offset
        /// of 60, that becomes 15:30 on the same day. Empty or non-matching text gives null.
        /// </summary>
        private static DateTime? ParseDateTime(string _Data)
        {
            if (String.IsNullOrEmpty(_Data))
                return null;

            DateTime dtResult;
            if (!DateTime.TryParseExact(_Data, @"dd-MM-yyyy, HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dtResult))
                return null;
            //after comparing different read/write utilities, this is a shift from "the right" value
            dtResult = dtResult + TimeSpan.FromMinutes( iGMTOffSetInMin );
            return dtResult;
        }
        private static void ApplyFieldData(string value, FieldType type, EventParseInfo evData)
        {
            Int32 i32;
            UInt32 u32;
            switch (type)
            {
                // Signed text is cast through uint, so in the default unchecked context -1 maps to
                // the same value as 4294967295. Text above Int32.MaxValue is caught by the UInt32
                // parse, and unparsable text leaves SubType unchanged.
                case FieldType.SubEventType:
                        if ( Int32.TryParse(value, out i32) )
                            evData.SubType = (EventSubType) ((uint)i32);
                        else if ( UInt32.TryParse(value, out u32) )
                                        evData.SubType = (EventSubType) u32;
                        break;
                case FieldType.AlarmTime:
                    evData.AlarmTime = ParseDateTime(value);
                    break;
                case FieldType.Details:
                    evData.Description = value;
                    break;
                case FieldType.EndDate:
                    evData.EventEnd = ParseDateTime(value);
                    break;
                case FieldType.CompletedDate:
                    evData.TaskCompletedDate = ParseDateTime(value);
                    break;
                case FieldType.Location:
                    evData.Location = value;
                    break;
                case FieldType.RepeatType:
                    if (Int32.TryParse(value, out i32))
                        evData.RepeatType = (RepeatType)i32;
                    break;
                case FieldType.RepeatUntilDate:
                    evData.RepeatUntil = ParseDateTime(value);
                    break;
                case FieldType.RepeatEvery:
                    // Here and for RepeatPosition, unparsable text resets the value to zero,
                    // whereas RepeatType and Status are left unchanged.
                    evData.RepeatEvery = Int32.TryParse(value, out i32) ? i32 : 0;
                    break;
                case FieldType.Status:
                    if (Int32.TryParse(value, out i32))
                        evData.Status = (Status)i32;
                    break;
                case FieldType.Priority:
                    if (Int32.TryParse(value, out i32))
                    {
                        // Numbers outside 1 to 3, such as 0 or 7, are stored as 2; non-numeric
                        // text leaves Priority unchanged.
                        if (1 > i32 || 3 < i32)
                        {
                            i32 = 2;
                        }
                        // normalize : i.e. mapping [(1-3) -> (Low - High)]
                        evData.Priority = (Priority)i32;
                    }
                    break;
                case FieldType.StartDate:
                    evData.EventStart = ParseDateTime(value);
                    break;
                case FieldType.Subject:
                    evData.Subject = value;
                    break;
                case FieldType.RepeatPosition:
                    evData.RepeatPosition = Int32.TryParse(value, out i32) ? i32 : 0;
                    break;
                case FieldType.Vibrator:
                    if (Int32.TryParse(value, out i32))
                        evData.Vibrator = i32;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
