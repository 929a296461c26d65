/*
 * Reads an MMS export text into MMsDataInfo records, with Body, Attachment and Contact as their
 * nested parts. ReadParser.ItemsRead loads the file as UTF-16 text and checks its version line. It
 * then splits the text into entries of key/value pairs and sends each pair through ApplyEntryData.
 * That method first offers the pair to the SMS parser's shared fields, then routes it to the body,
 * attachment, contact or date handler. Those handlers split a value into sub-pairs and copy only
 * the ones whose key exactly matches a target property name, found by reflection and cached in
 * static tables. Body and Attachment keep the file's parent directory so that a relative Location
 * resolves inside it.
 */
namespace Parser.Context
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using Data.Files;
    using FileFormats.DALRARIO;
    using Parser.Calendar;
    using Parser.Note;
    using Parser.SMS;
    using Utilities.Extensions;

    #region Constraints

    /// <summary>
    /// Message body that holds either inline text or a file location, and infers its kind from
    /// them.
    /// </summary>
    public class Body
    {
        /// <summary>
        /// Cached kind, written only by the Type getter; there is no setter.
        /// </summary>
        private eAttType _Type;

        // ReSharper disable RedundantDefaultMemberInitializer
        private string _Text = default(string);
        private string _Location = default(string);

        #region Data Members
        /// <summary>
        /// Extensions that the Type getter checks to classify a body file as HTML.
        /// </summary>
        private static IEnumerable<string> HtmlTypes = new[] {
                                                                 ".htm",
                                                                 ".html",
                                                             };

        #endregion

        #region Constructors
        public Body()
        {
        }

        /// <summary>
        /// With a directory node, Location is resolved against its AbsolutePath; without one,
        /// Location is returned as it was set.
        /// </summary>
        public Body(Node dirInfo)
        {
            DirInfo = dirInfo;
        }
        #endregion

        #region Properties

        private Node DirInfo
        {
            get;
            set;
        }

        public eAttType Type
        {
            // Resolved lazily while the cached kind is Other: non-empty inline text or a .txt
            // extension (any case) gives Text, otherwise an extension found in HtmlTypes, such as
            // page.html, gives Html. If neither matches, the kind stays Other and is checked again
            // on the next read. Once resolved, the kind is kept even if Text or Location change
            // later.
            get {
                if (_Type == eAttType.Other) {
                    if (!string.IsNullOrEmpty(_Text) || 0 == string.Compare(Path.GetExtension(Location), ".txt", StringComparison.OrdinalIgnoreCase)) {
                        _Type = eAttType.Text;
                    } else if (!string.IsNullOrEmpty(Path.GetExtension(Location).CompareToMultiple(HtmlTypes, true))) {
                        _Type = eAttType.Html;
                    }
                }

                return _Type;
            }
        }

        public string Text
        {
            // An existing file at Location wins over inline text, and its whole content is read
            // again on every access. Otherwise the stored text is returned. Reading Location here
            // also triggers its directory resolution.
            get {
                if (File.Exists(Location)) {
                    return File.ReadAllText(Location);
                }

                return _Text;
            }

            set {
                _Text = value;
            }
        }

        public string Location
        {
            // Each read with a directory combines the stored value with the directory's
            // AbsolutePath and stores the result back. A path that leaves the directory becomes
            // null and stays null on later reads. For example, base /data/mms with ../x.txt
            // resolves to /data/x.txt, which is outside /data/mms/, so null is returned.
            get {
                if (!string.IsNullOrEmpty(_Location) && DirInfo != null) {
                    _Location = CombineWithinBase(DirInfo.AbsolutePath, _Location);
                }

                return _Location;
            }

            set {
                _Location = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns Path.Combine(basePath, relativePath) only when its full path starts with the
        /// full base path plus a trailing separator, compared ignoring case, and otherwise returns
        /// null. The separator is added so that a sibling such as /data/mms2 does not count as
        /// inside /data/mms. An empty base is taken as the current directory. The value returned is
        /// the combined path, not the normalised full path.
        /// </summary>
        private static string CombineWithinBase(string basePath, string relativePath)
        {
            var combined = Path.Combine(basePath, relativePath);
            var fullBase = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            var prefix = fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) ? fullBase : fullBase + Path.DirectorySeparatorChar;
            return Path.GetFullPath(combined).StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? combined : null;
        }
    }

    /// <summary>
    /// One attached file, resolved against an optional directory node the same way Body resolves
    /// its Location.
    /// </summary>
    public class Attachment
    {
        private string _Name;
        private string _Location;

        public Attachment()
        {
        }

        public Attachment(Node dirInfo)
        {
            DirInfo = dirInfo;
        }
        #region Properties
        private Node DirInfo
        {
            get;
            set;
        }

        public string Name
        {
            // ReSharper restore RedundantDefaultMemberInitializer
            get {
                // Falls back to the file-name part of Location and caches it, so later changes to
                // Location no longer affect Name; Location /data/mms/pic.jpg gives pic.jpg. An
                // empty Location gives an empty string, which is cached as well.
                return _Name ?? (_Name = string.IsNullOrEmpty(Location) ? string.Empty : Path.GetFileName(Location));
            }
            set {
                // Null is stored as an empty string, which the getter then returns as is instead
                // of deriving a name from Location.
                _Name = value == null ? string.Empty : value;
            }
        }

        public string Title
        {
            get;
            set;
        }

        public bool Canceled
        {
            get;
            set;
        }

        public string Location
        {
            // Same resolution as Body.Location: combined with the directory on each read, stored
            // back, and null once the path leaves the directory.
            get {
                if (!string.IsNullOrEmpty(_Location) && DirInfo != null) {
                    _Location = CombineWithinBase(DirInfo.AbsolutePath, _Location);
                }


                return _Location;
            }

            set {
                _Location = value;
            }
        }
        #endregion

        /// <summary>
        /// Same check as Body.CombineWithinBase: returns the combined path when it stays under the
        /// base directory, otherwise null.
        /// </summary>
        private static string CombineWithinBase(string basePath, string relativePath)
        {
            var combined = Path.Combine(basePath, relativePath);
            var fullBase = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            var prefix = fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) ? fullBase : fullBase + Path.DirectorySeparatorChar;
            return Path.GetFullPath(combined).StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? combined : null;
        }

        /// <summary>
        /// Shows the attachment by its Name, which may come from Location.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// One address of an MMS (number, email and display name), filled by ApplyContact from
    /// sub-entries whose keys match these property names exactly.
    /// </summary>
    public class Contact
    {
        public string Number
        {
            get;
            set;
        }

        public string Email
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Name)) {
                sb.AppendFormat("{0} ", Name);
            }

            if (!string.IsNullOrEmpty(Number)) {
                sb.AppendFormat("<{0}, {1}>", Email, Number);
            } else {
                sb.AppendFormat("<{0}>", Email);
            }

            return sb.ToString();
        }
    }

    #endregion

    #region MMS DB Manager

    /// <summary>
    /// MMS record: the shared SMS fields plus subject, mailbox, folder name, deletion flag, body,
    /// attachments, contact lists and dates. The contact and attachment lists stay null until the
    /// parser adds their first item.
    /// </summary>
    public class MMsDataInfo : SMSBase
    {
        private string _FolderName;

        #region Properties
        public string Subject
        {
            get;
            set;
        }

        public string Mailbox
        {
            get;
            set;
        }

        public string FolderName
        {
            // Prefers the name read from the file. Without one it falls back to the name of the
            // Folder enum value, and it returns null only when both are missing.
            get {
                if (string.IsNullOrEmpty(_FolderName) && Folder == null) {
                    return null;
                }

                if (!string.IsNullOrEmpty(_FolderName)) {
                    return _FolderName;
                }

                return Folder.Value.ToString();
            }

            set {
                _FolderName = value;
            }
        }

        /// <summary>
        /// Null when the entry had no Deleted key; the parser sets false only for the value "0".
        /// </summary>
        public bool? Deleted
        {
            get;
            set;
        }
        #endregion

        #region Aggregate
        public Body Body
        {
            get;
            set;
        }

        public IList<Attachment> Attachment
        {
            get;
            set;
        }
        #endregion

        #region Aggregate-List
        public IList<Contact> To
        {
            get;
            set;
        }

        public IList<Contact> Cc
        {
            get;
            set;
        }

        public IList<Contact> Bcc
        {
            get;
            set;
        }

        public IList<Contact> From
        {
            get;
            set;
        }

        public IList<Contact> ReplyTo
        {
            get;
            set;
        }
        #endregion

        #region Additioanl Properties
        public DateTime? Date
        {
            get;
            set;
        }

        public DateTime? DateCreated
        {
            get;
            set;
        }

        public DateTime? DateModified
        {
            get;
            set;
        }

        public DateTime? DateReceived
        {
            get;
            set;
        }

        public DateTime? DateSent
        {
            get;
            set;
        }

        public DateTime? NetworkDate
        {
            get;
            set;
        }
        #endregion
    }

    #region Read Parser

    /// <summary>
    /// Parses MMS export files; the static tables below decide which keys are accepted and which
    /// property their values go to.
    /// </summary>
    public class ReadParser : BaseParser
    {
        #region Data Members
        /// <summary>
        /// Matches the version line, such as VERSION_NUMBER = 1, with any spacing around the equals
        /// sign.
        /// </summary>
        private static readonly Regex VersionRegex = new Regex(@"\s*VERSION_NUMBER\s*=\s*\d+");

        private static IDictionary<string, string> _DateEntries = default(IDictionary<string, string>);
        private static IDictionary<string, string> _DateSubEntries = default(IDictionary<string, string>);
        private static IDictionary<string, string> _ContactListEntries = default(IDictionary<string, string>);
        private static IList<string> _ContactEntries = default(IList<string>);
        private static IList<string> _AttachmentEntries = default(IList<string>);
        private static IList<string> _BodyEntries = default(IList<string>);
        #endregion

        #region Properties
        public static IDictionary<string, string> DateEntries
        {
            // Date keys that ApplyDate handles, each mapped to the same-named DateTime? property;
            // lookups ignore case, so "datesent" finds DateSent.
            get {
                if (_DateEntries == null)
                    _DateEntries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {{"Date", "Date"}, {"DateSent", "DateSent"}, {"NetworkDate", "NetworkDate"}, {"DateCreated", "DateCreated"}, {"DateModified", "DateModified"}, {"DateReceived", "DateReceived"}};

                return _DateEntries;
            }
        }

        public static IDictionary<string, string> DateSubEntries
        {
            get {
                // Sub-keys of a date value, each with the format it is parsed with; Gmt has no
                // format because it is read as integer minutes. Unlike the other tables this one
                // is case-sensitive, which matches the exact key comparisons in ApplyDate.
                if (_DateSubEntries == null)
                    _DateSubEntries = new Dictionary<string, string> {{"Date", "dd/MM/yyyy"}, {"Time", "HH:mm:ss"}, {"Gmt", null}};

                return _DateSubEntries;
            }
        }

        public static IDictionary<string, string> ContactListEntries
        {
            get {
                // Contact keys, each mapped to the IList<Contact> property that a parsed contact
                // is appended to; lookups ignore case.
                if (_ContactListEntries == null)
                    _ContactListEntries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {{"From", "From"}, {"To", "To"}, {"Cc", "Cc"}, {"Bcc", "Bcc"}, {"ReplyTo", "ReplyTo"}};

                return _ContactListEntries;
            }
        }

        public static IList<string> ContactEntries
        {
            get {
                // Public property names of Contact, read by reflection on first use and cached.
                // ApplyContact sets only the sub-entries whose key equals one of them exactly,
                // case included.
                if (_ContactEntries == null)
                    _ContactEntries = typeof (Contact).GetProperties().Aggregate(new List<string>(), (lst, propInfo) => {
                        lst.Add(propInfo.Name);
                        return lst;
                    }
                        );

                return _ContactEntries;
            }
        }

        public static IList<string> AttachmentEntries
        {
            get {
                // Same for Attachment: Name, Title, Canceled and Location are listed, while the
                // private DirInfo is not.
                if (_AttachmentEntries == null)
                    _AttachmentEntries = typeof (Attachment).GetProperties().Aggregate(new List<string>(), (lst, propInfo) => {
                        lst.Add(propInfo.Name);
                        return lst;
                    }
                        );

                return _AttachmentEntries;
            }
        }

        public static IList<string> BodyEntries
        {
            get {
                // Same for Body's public properties, used by ApplyBody to filter sub-entries.
                if (_BodyEntries == null)
                    _BodyEntries = typeof (Body).GetProperties().Aggregate(new List<string>(), (lst, propInfo) => {
                        lst.Add(propInfo.Name);
                        return lst;
                    }
                        );

                return _BodyEntries;
            }
        }
        #endregion

        /// <summary>
        /// Discards the success flag: on a version mismatch or a parse failure it returns whatever
        /// records were added before, possibly none.
        /// </summary>
        public static IList<MMsDataInfo> ItemsRead(Node file)
        {
            var items = new List<MMsDataInfo>();
            ItemsRead(file, items);

            return items;
        }

        /// <summary>
        /// Body and attachment paths are resolved against the file's parent node. Returns false for
        /// an unsupported version or any exception, and records parsed before an exception stay in
        /// items.
        /// </summary>
        public static bool ItemsRead(Node file, IList<MMsDataInfo> items)
        {
            return ImportDataHelper(file, file.Parent, items);
        }

        private static bool ImportDataHelper(Node file, Node attDirInfo, IList<MMsDataInfo> items)
        {
            // The file is read as UTF-16 text, and empty content counts as success with nothing
            // added.
            var fileContent = GetStringFromNode(file, Encoding.Unicode);
            if (string.IsNullOrEmpty(fileContent)) {
                return true;
            }

            var verMatch = VersionRegex.Match(fileContent);
            // Only version 1 is accepted: the first DigitRegex match inside the version text must
            // be "1", otherwise no entry is read.
            if (!verMatch.Success || DigitRegex.Match(verMatch.Value).ToString() != "1") {
                return false;
            }

            try {
                // Each element of lstParts is one entry's key/value pairs. Null or empty entries
                // are skipped, and each of the rest becomes one record, appended straight into the
                // caller's list.
                var lstParts = ParseString(fileContent, EntryNumRegex, NumberDiscardPattern);
                lstParts.Aggregate(
                    items, (seed, lst) => {
                        if (lst != null && 0 < lst.Count) {
                            var mmsDataInfo = new MMsDataInfo();
                            foreach (var pair in lst) {
                                ApplyEntryData(pair.Key, pair.Value, attDirInfo, mmsDataInfo);
                            }

                            seed.Add(mmsDataInfo);
                        }

                        return seed;
                    });
            } catch {
                // Any exception while parsing or applying values makes the whole call report
                // failure.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Routes one key/value pair into the record, with keys compared ignoring case; an empty
        /// key or value is ignored. The SMS base fields are tried first, and a handled Type, Source
        /// or Folder ends the call.
        /// </summary>
        private static void ApplyEntryData(string entryType, string entryData, Node attDirInfo, MMsDataInfo mmsDataInfo)
        {
            if (string.IsNullOrEmpty(entryData) || string.IsNullOrEmpty(entryType)) {
                return;
            }

            if (SMS.ReadParser.ApplyBaseEntryData(entryType, entryData, mmsDataInfo)) {
                return;
            }

            #region Deleted
            if (0 == string.Compare(entryType, "Deleted", true)) {
                // Only the exact value "0" means not deleted; any other non-empty value, such as
                // "false", sets true.
                mmsDataInfo.Deleted = entryData == "0" ? false : true;
            }
            #endregion

            #region FolderName
            if (0 == string.Compare(entryType, "FolderName", true)) {
                mmsDataInfo.FolderName = entryData;
            }
            #endregion

            #region Subject
            if (0 == string.Compare(entryType, "Subject", true)) {
                mmsDataInfo.Subject = entryData;
            }
            #endregion

            #region Mailbox
            // This test starts the else-if chain below, so the Body, Attachment, contact and date
            // branches are reached only when the key is not Mailbox.
            if (0 == string.Compare(entryType, "Mailbox", true)) {
                mmsDataInfo.Mailbox = entryData;
            }
            #endregion

            #region Body
            else if (0 == string.Compare(entryType, "Body", true)) {
                // Body, Attachment, contact and date values are compound and are split into
                // sub-pairs by their handlers.
                ApplyBody(entryType, entryData, attDirInfo, mmsDataInfo);
            }
            #endregion

            #region Attachment
            else if (0 == string.Compare(entryType, "Attachment", true)) {
                ApplyAttachment(entryType, entryData, attDirInfo, mmsDataInfo);
            }
            #endregion

            #region Contact
            else if (!string.IsNullOrEmpty(entryType.CompareToMultiple(ContactListEntries.Keys, true))) {
                // The key matched one of the ContactListEntries keys in any case, so the contact
                // goes into the list property of that name.
                ApplyContact(entryType, entryData, mmsDataInfo);
            }
            #endregion

            #region Date
            else if (!string.IsNullOrEmpty(entryType.CompareToMultiple(DateEntries.Keys, true))) {
                // The key names one of the six DateEntries properties.
                ApplyDate(entryType, entryData, mmsDataInfo);
            }
            #endregion
        }

        /// <summary>
        /// Builds a new Body from the value's sub-pairs, copying only keys equal to a Body property
        /// name, and replaces any Body already on the record. Passing the directory node lets the
        /// body's Location resolve inside it. A null sub-entry list leaves the record unchanged.
        /// </summary>
        private static void ApplyBody(string entryType, string entryData, Node dirInfo, MMsDataInfo mmsDataInfo)
        {
            var lstParts = FetchSubEntryDataType(entryData);
            if (lstParts != null) {
                // ReSharper disable ConvertClosureToMethodGroup
                var message = dirInfo != null ? new Body(dirInfo) : new Body();

                foreach (var pair in lstParts) {
                    if (BodyEntries.Any(current => current == pair.Key)) {
                        message.SetNestedProperty(pair.Key, pair.Value);
                    }
                }

                mmsDataInfo.SetNestedProperty("Body", message);
            }
        }

        /// <summary>
        /// Combines the Date and Time sub-values into one DateTime, shifted by Gmt minutes when Gmt
        /// parses to a non-zero integer. For example, Time 14:30:00 with Gmt 60 ends at 15:30:00,
        /// and with Gmt -30 at 14:00:00. If Date or Time is missing or yields null, the target
        /// property is left as it was.
        /// </summary>
        private static void ApplyDate(string entryType, string entryData, MMsDataInfo mmsDataInfo)
        {
            TimeSpan? gmt = null;
            TimeSpan? time = null;
            DateTime? date = null;
            foreach (var pair in FetchSubEntryDataType(entryData)) {
                if (pair.Key == "Date") {
                    date = ParseDate(pair.Value, DateSubEntries["Date"]);
                }

                if (pair.Key == "Time") {
                    time = ParseTime(pair.Value, DateSubEntries["Time"]);
                }

                if (pair.Key == "Gmt") {
                    var tmpGmpVal = 0;
                    if (int.TryParse(pair.Value, out tmpGmpVal)) {
                        // Zero and non-numeric offsets leave gmt null, so no shift is applied.
                        if (tmpGmpVal != 0) {
                            gmt = TimeSpan.FromMinutes(tmpGmpVal);
                        }
                    }
                }
            }

            if (date != null && time != null) {
                // Rebuilt from the parts so the time of day comes from Time; any fraction of a
                // second is dropped.
                date = new DateTime(date.Value.Year, date.Value.Month, date.Value.Day, time.Value.Hours, time.Value.Minutes, time.Value.Seconds);
                if (gmt != null) {
                    date = date + gmt;
                }

                // entryType here has the exact casing of the key found in the file; DateEntries
                // matches its keys ignoring case.
                mmsDataInfo.SetNestedProperty(DateEntries[entryType], date);
            }
        }

        /// <summary>
        /// Builds one Contact from the sub-pairs whose keys equal a Contact property name exactly,
        /// then appends it, so repeated To entries collect into one list in the order they are
        /// read.
        /// </summary>
        private static void ApplyContact(string entryType, string entryData, MMsDataInfo mmsDataInfo)
        {
            var lstParts = FetchSubEntryDataType(entryData);
            if (lstParts != null) {
                var contact = new Contact();

                foreach (var pair in lstParts) {
                    if (ContactEntries.Any(current => current == pair.Key)) {
                        contact.SetNestedProperty(pair.Key, pair.Value);
                    }
                }

                // ContactListEntries also matches its keys ignoring case. Each
                // list is created the first time a contact is added to it.
                var ctcLstProp = mmsDataInfo.GetNestedProperty(ContactListEntries[entryType]) as IList<Contact>;
                if (ctcLstProp == null) {
                    ctcLstProp = new List<Contact>();
                    mmsDataInfo.SetNestedProperty(ContactListEntries[entryType], ctcLstProp);
                }

                ctcLstProp.Add(contact);
            }
        }

        /// <summary>
        /// Same pattern as ApplyContact for attachments: one Attachment per entry, tied to the
        /// directory node when one is given, and appended to the Attachment list, which is created
        /// on first use.
        /// </summary>
        private static void ApplyAttachment(string entryType, string entryData, Node dirInfo, MMsDataInfo mmsDataInfo)
        {
            var lstParts = FetchSubEntryDataType(entryData);
            if (lstParts != null) {
                var attachment = dirInfo != null ? new Attachment(dirInfo) : new Attachment();

                foreach (var pair in lstParts) {
                    if (AttachmentEntries.Any(current => current == pair.Key)) {
                        attachment.SetNestedProperty(pair.Key, pair.Value);
                    }
                }

                var attLstProp = mmsDataInfo.GetNestedProperty("Attachment") as IList<Attachment>;
                if (attLstProp == null) {
                    attLstProp = new List<Attachment>();
                    mmsDataInfo.SetNestedProperty("Attachment", attLstProp);
                }

                attLstProp.Add(attachment);
            }
        }
    }
    #endregion

    #endregion
}
