/*
 * Defines the SMS record types and the parser that fills them. SMSBase holds the nullable type,
 * source, status and folder fields that MMS records share. SMsDataInfo adds number, name, SMSC,
 * text and timestamp, and derives a display icon from folder, status and type.
 * ReadParser.ItemsRead splits a file into entries of key/value pairs, builds one record per entry
 * through ApplyEntryData, then combines the Date and Time keys into DateTime. ApplyBaseEntryData
 * is public so the MMS parser applies the shared fields the same way.
 */
namespace Parser.SMS
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Data.Files;
    using Utilities.Extensions;
    #endregion

    #region Constraints

    public class SMSBase
    {
        public SMsType? Type
        {
            get;
            set;
        }

        public SMsSource? Source
        {
            get;
            set;
        }

        public StatusType? Status
        {
            get;
            set;
        }

        public FolderType? Folder
        {
            get;
            set;
        }
    }

    public class SMsDataInfo:SMSBase
    {
        /// <summary>
        /// Sender or Recipent number
        /// </summary>
        public string Number
        {
            get;
            set;
        }

        /// <summary>
        /// Contact name as in SMS
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// SMSC
        /// </summary>
        public string SMSC
        {
            get;
            set;
        }

        /// <summary>
        /// Text message
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Timestamp of sent or received message
        /// </summary>
        public DateTime? DateTime
        {
            get;
            set;
        }

        public SMSIcon eIcon
        {
            // The Drafts and Archive folders take precedence over direction: a draft that is
            // Unread or Unsent shows as UnprocessedDraft, and an archived message shows as
            // Archived. Otherwise Incoming picks UnreadIncoming when Unread, and Outgoing picks
            // UnsentOutgoing when Unsent. A null or other Type keeps the Draft default.
            get {
                SMSIcon eIco = SMSIcon.Draft;
                if (Folder == FolderType.Drafts && Folder !=null) {
                    eIco = Status == StatusType.Unread || Status == StatusType.Unsent ? SMSIcon.UnprocessedDraft : SMSIcon.Draft ;
                } else if (Folder == FolderType.Archive && Folder != null) {
                    eIco = SMSIcon.Archived;
                } else {
                    switch (Type) {
                        case SMsType.Incoming:
                            eIco = Status == StatusType.Unread ? SMSIcon.UnreadIncoming: SMSIcon.Incoming;
                            break;
                        case SMsType.Outgoing:
                            eIco = Status == StatusType.Unsent ? SMSIcon.UnsentOutgoing: SMSIcon.Outgoing;
                            break;
                    }
                }

                return eIco;
            }
        }

        #region Constructor's
        /// <summary>
        /// Strings start empty rather than null, while the nullable enum fields and DateTime stay
        /// null.
        /// </summary>
        public SMsDataInfo()
        {
            Name = string.Empty;
            SMSC = string.Empty;
            Number = string.Empty;
            Message = string.Empty;
        }

        /// <summary>
        /// Sets every field except Type, which stays null.
        /// </summary>
        public SMsDataInfo(string _Number, string _SMSC, string _Message, DateTime _DateTime, SMsSource _Storage, FolderType _FolderType, StatusType _Status, string _Name)
        {
            Number = _Number;
            Name = _Name;
            Message = _Message;
            DateTime = _DateTime;
            SMSC = _SMSC;
            Status = _Status;
            Folder = _FolderType;
            Source = _Storage;
        }

        #endregion
    }

    #region Read Parser
    public class ReadParser : BaseParser
    {
        public static IList<SMsDataInfo> ItemsRead(Node file)
        {
            var items = new List<SMsDataInfo>();
            ItemsRead(file, items);

            return items;
        }

        /// <summary>
        /// Returns false if any exception occurs, and records added before it remain in items.
        /// </summary>
        public static bool ItemsRead(Node file, IList<SMsDataInfo> items)
        {
            try {
                var tList = ParseFile(file, EntryNumRegex, NumberDiscardPattern);
                var smsInfo = default(SMsDataInfo);
                tList.Aggregate(
                    items,
                        (seed, list) => {
                            if (list != null && 0 < list.Count) {
                                smsInfo = new SMsDataInfo();
                                foreach (var pair in list) {
                                    ApplyEntryData(pair.Key, pair.Value, smsInfo);
                                }

                                // Date and Time keys are looked up ignoring case and parsed
                                // together with the compact yyMMdd and HHmmss formats, so Time
                                // "143000" reads as 14:30:00. They also pass through
                                // ApplyEntryData, which has no branch for them.
                                var dateVal = list.FirstOrDefault(pair => 0 == string.Compare(pair.Key, "Date", true));
                                var timeVal = list.FirstOrDefault(pair => 0 == string.Compare(pair.Key, "Time", true));

                                smsInfo.DateTime = ParseDateTime(dateVal.Value, "yyMMdd", timeVal.Value, "HHmmss");
                                seed.Add(smsInfo);
                            }

                            return seed;
                        });
            } catch {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies a field common to SMS and MMS and returns true when the caller can stop; an
        /// empty key or value returns false. Keys are compared ignoring case.
        /// </summary>
        public static bool ApplyBaseEntryData(string entryType, string entryData, SMSBase smsBase)
        {
            if (string.IsNullOrEmpty(entryData) || string.IsNullOrEmpty(entryType)) {
                return false;
            }

            var tmpInt = 0;
            #region Outgoing / Incoming
            if (0 == string.Compare(entryType, "Type", true)) {
                // Only the exact text "1" maps to enum value 1; any other value maps to 0.
                smsBase.Type = (SMsType) (entryData.Equals("1") ? 1 : 0);
                return true;
            }
            #endregion

            #region Source
            // Source is cast from any integer without a range check; a non-numeric value falls
            // through and the method returns false.
            if (0 == string.Compare(entryType, "Source", true) && int.TryParse(entryData, out tmpInt)) {
                smsBase.Source = (SMsSource) tmpInt;
                return true;
            }
            #endregion

            #region Folder
            if (0 == string.Compare(entryType, "Folder", true) && int.TryParse(entryData, out tmpInt)) {
                // Values above 6 or below 0 become 0, so 9 is stored as folder value 0.
                smsBase.Folder = (FolderType)(tmpInt > 6 || tmpInt < 0 ? 0 : tmpInt);
                return true;
            }
            #endregion

            #region Status
            // Status is stored, but the method still returns false, so the caller goes on testing
            // its own keys, none of which is Status.
            if (0 == string.Compare(entryType, "Status", true) && int.TryParse(entryData, out tmpInt)) {
                smsBase.Status = (StatusType) tmpInt;
            }
            #endregion

            return false;
        }

        /// <summary>
        /// Handles the SMS-only keys after the shared ones; the file's Body key fills Message, and
        /// unknown keys are ignored.
        /// </summary>
        private static void ApplyEntryData(string entryType, string entryValue, SMsDataInfo smsDataInfo)
        {
            if (string.IsNullOrEmpty(entryValue) || string.IsNullOrEmpty(entryType)) {
                return;
            }

            if (ApplyBaseEntryData(entryType, entryValue, smsDataInfo)) {
                return;
            }

            #region SMSC
            if (0 == string.Compare(entryType, "SMSC", true)) {
                smsDataInfo.SMSC = entryValue;
                return;
            }
            #endregion

            #region Number
            if (0 == string.Compare(entryType, "Number", true)) {
                smsDataInfo.Number = entryValue;
                return;
            }
            #endregion

            #region Body
            if (0 == string.Compare(entryType, "Body", true)) {
                smsDataInfo.Message = entryValue;
                return;
            }
            #endregion

            #region Name
            if (0 == string.Compare(entryType, "Name", true)) {
                smsDataInfo.Name = entryValue;
            }
            #endregion
        }
    }
    #endregion
    #endregion
}
