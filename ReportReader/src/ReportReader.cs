/*
 * Reads a logical extraction report into the data store. The report is an XML document held in the
 * memory range named "XML", with media folders beside the project file. Run checks the root
 * element and loads the document, then clears images and memory ranges. It builds one file system
 * per known media folder and uses the XML's media elements to rename those files and move them
 * into a Media tree. It then parses each report element into device and extraction metadata and
 * into lists of contacts, messages, calls, calendar items, notes, chats and browser records. The
 * file systems must be registered before parsing, because message bodies and attachments find
 * their files through DataStore.FileSystems.
 */
namespace ReportReader
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Mail;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;

    using Zalvetor.Logger;
    using Common.Resources;

    using Data;
    using Data.Core;
    using Data.Device;
    using Data.Files;
    using Data.Memory;
    using Data.Models;
    using Data.Models.Calendar;
    using Data.Models.ContactModels;
    using Data.Models.TelephonyModels;
    using Attachment = Data.Models.Attachment;
    using MailMessage = Data.Models.MailMessage;

    using Plugins.Data;

    using Services.Trace;

    using Utils.Collections;
    using Utils.LongPaths;
    using Utils.Streams;
    using Utils.Types;

    /// <summary>
    /// Run is the entry point and FixDateTimeFormat the only other public member. An instance keeps
    /// one piece of state, _filesystems, which links the directory scan to the media mapping.
    /// </summary>
    [DataPlugin("UFED Logical Report Reader")]
    public class ReportReader : PluginBase
    {
        #region Constants

        /// <summary>
        /// Text the report uses for an absent value. GetElementValue turns it into an empty string,
        /// and GetDuration, GetEventRepeatPosition and GetEventRepeatType treat it as missing. The
        /// match is exact and case-sensitive, so "n/a" or " N/A " pass through as ordinary text.
        /// </summary>
        private const string EmptyElement = "N/A";
        private const string DeletedElement = "deleted";
        private const string DesignationElement = "designation";
        private const string FolderElement = "folder";
        /// <summary>
        /// Serves both as the name of the file system that CreateDirTree moves media into and as
        /// the label of the "media" extraction note. GetFile resolves a reference whose first
        /// segment is this name by looking up the file system registered under it.
        /// </summary>
        private const string MediaFS = "Media";
        private const string NumberElement = "number";
        private const string NameElement = "name";
        private const string TimestampElement = "timestamp";
        private const string TextElement = "text";
        private const string TypeElement = "type";
        private const string ValueElement = "value";
        private const string DateTimeElement = "date_time";
        private const string StatusElement = "status";

        private const string StartDateTime = "start_date_time";
        private const string EndDateTime = "end_date_time";

        private const string PhoneDateTime = "phone_date_time";

        /// <summary>
        /// Group name under which ReadExtractionNotes files every note, keeping notes apart from
        /// the ungrouped device fields that ReadDeviceInfo adds.
        /// </summary>
        private const string EXTRACTION_NOTES_GROUP = "Extraction Notes";

        #endregion

        #region Static Fields

        /// <summary>
        /// Maps each call direction to the element name that holds such calls. ParseReport walks
        /// this table and passes the key to ParseCall, which derives the party role from it; call
        /// elements under any other name are never read.
        /// </summary>
        private static readonly Dictionary<CallType, string> CallTypes = new Dictionary<CallType, string>
                                                                             {
                                                                                 {
                                                                                     CallType.Incoming,
                                                                                     "incoming_call"
                                                                                 },
                                                                                 {
                                                                                     CallType.Outgoing,
                                                                                     "outgoing_call"
                                                                                 },
                                                                                 { CallType.Missed, "missed_call" }
                                                                             };

        /// <summary>
        /// Keys are folder names next to the project file and values are the element names that
        /// describe files in those folders. ReadDirectories reads only folders whose name is a key,
        /// with an exact, case-sensitive match, so "images" would be ignored. CreateDirTree then
        /// looks for elements named by the value, e.g. "image" elements for the "Images" folder.
        /// </summary>
        private static readonly Dictionary<string, string> DirectoryToElement = new Dictionary<string, string>
                                                                                    {
                                                                                        { "Audio", "audio" },
                                                                                        { "Images", "image" },
                                                                                        { "Ringtones", "ringtone" },
                                                                                        { "Videos", "video" },
                                                                                        { "Attachments", "attachments" }
                                                                                    };

        /// <summary>
        /// Maps child element names of general_information to the labels ReadDeviceInfo stores them
        /// under. "imei" and "calc_imei" share the IMEI label, the latter with " (Calculated)"
        /// appended, so both can appear side by side. Two labels come from the resource service;
        /// the rest are fixed names.
        /// </summary>
        private static readonly Dictionary<string, string> DeviceInfoTranslation = new Dictionary<string, string>
                                                                                       {
                                                                                           {
                                                                                               "detected_manufacture",
                                                                                               DeviceInfoNames.DetectedManufacturer
                                                                                               },
                                                                                           {
                                                                                               "detected_model",
                                                                                               DeviceInfoNames.DetectedModel
                                                                                               },
                                                                                           {
                                                                                               "detected_gmm_model",
                                                                                               DeviceInfoNames.DetectedModelGMM
                                                                                               },
                                                                                           {
                                                                                               "revision",
                                                                                               DeviceInfoNames.Revision
                                                                                               },
                                                                                           {
                                                                                               "esn",
                                                                                               DeviceInfoNames.ESN
                                                                                               },
                                                                                           {
                                                                                               "meid",
                                                                                               DeviceInfoNames.MEID
                                                                                               },
                                                                                           {
                                                                                               "imei",
                                                                                               DeviceInfoNames.IMEI
                                                                                               },
                                                                                           {
                                                                                               "calc_imei",
                                                                                               DeviceInfoNames.IMEI
                                                                                               + " (Calculated)"
                                                                                               },
                                                                                           {
                                                                                               "serial",
                                                                                               DeviceInfoNames.Serial
                                                                                               },
                                                                                           {
                                                                                               "iccid",
                                                                                               DeviceInfoNames.ICCID
                                                                                               },
                                                                                           {
                                                                                               "cdma_min",
                                                                                               DeviceInfoNames.MIN
                                                                                               },
                                                                                           {
                                                                                               "msisdn",
                                                                                               DeviceInfoNames.MSISDN
                                                                                               },
                                                                                           {
                                                                                               "msisdn_type",
                                                                                               DeviceInfoNames
                                                                                               .MSISDN_TYPE
                                                                                               },
                                                                                           {
                                                                                               "imsi",
                                                                                               DeviceInfoNames.IMSI
                                                                                               },
                                                                                           {
                                                                                               "spn",
                                                                                               DeviceInfoNames.SPN
                                                                                               },
                                                                                           {
                                                                                               "acc",
                                                                                               DeviceInfoNames.ACC
                                                                                               },
                                                                                           {
                                                                                               "own_dc_number",
                                                                                               DeviceInfoNames
                                                                                               .SimDC
                                                                                               },
                                                                                           {
                                                                                               "user_code",
                                                                                               DeviceInfoNames
                                                                                               .UserCode
                                                                                               },
                                                                                           {
                                                                                               "memory_card_lock_code",
                                                                                               DeviceInfoNames
                                                                                               .MemoryCardCode
                                                                                               },
                                                                                           {
                                                                                               "bluetoothaddr",
                                                                                               DeviceInfoNames
                                                                                               .BluetoothAddress
                                                                                               },
                                                                                           {
                                                                                               "wifiaddr",
                                                                                               DeviceInfoNames
                                                                                               .WifiAddress
                                                                                               },
                                                                                           {
                                                                                               "username",
                                                                                               ResourceService.GetString
                                                                                               (
                                                                                               "DeviceInfoUsername")
                                                                                           },
                                                                                           {
                                                                                               "crime_type",
                                                                                               ResourceService.GetString
                                                                                               (
                                                                                               "DeviceInfoCrimeType")
                                                                                           },
                                                                                           {
                                                                                               "uniquedeviceid",
                                                                                               "Unique Device ID"
                                                                                               }
                                                                                       };

        /// <summary>
        /// Element names under extraction_notes, mapped to the labels of the device-info fields
        /// ReadExtractionNotes creates. Only these nine names are read; any other note element is
        /// skipped.
        /// </summary>
        private static readonly Dictionary<string, string> ExtractionNotesTranslation =
            new Dictionary<string, string>
                {
                    { "generic", "Generic" },
                    { "contacts", "Contacts" },
                    { "sms", "SMS" },
                    { "calendar", "Calendar" },
                    { "call_logs", "Call-logs" },
                    { "media", MediaFS },
                    { "mms", "MMS" },
                    { "email", "E-mail" },
                    { "im", "Instant Messages" }
                };

        /// <summary>
        /// Element names that ReadSIMData searches anywhere in a report, each paired with the
        /// category its entries get. An element becomes a SIMData only if it has both name and
        /// number children, so an "imei" element without them is skipped.
        /// </summary>
        private static readonly Dictionary<string, string> SIMCategories = new Dictionary<string, string>
                                                                               {
                                                                                   { "msisdn", "SIM/USIM MSISDN" },
                                                                                   { "fdn", "SIM/USIM FDN" },
                                                                                   { "sdn", "SIM/USIM SDN" },
                                                                                   { "ecc", "SIM/USIM ECC" },
                                                                                   { "imei", "SIM/USIM IMEI" }
                                                                               };

        /// <summary>
        /// Children of location_information and the device-info names ReadLocationInfo gives them.
        /// Every entry lands in the single category "Location Area Information", whatever its key.
        /// </summary>
        private static readonly Dictionary<string, string> LocationInfo = new Dictionary<string, string>
                                                                              {
                                                                                  { "tmsi", DeviceInfoNames.TMSI },
                                                                                  {
                                                                                      "lai_mmc",
                                                                                      DeviceInfoNames
                                                                                      .LAICountryCode
                                                                                      },
                                                                                  {
                                                                                      "lai_mnc",
                                                                                      DeviceInfoNames
                                                                                      .LAINetworkCode
                                                                                      },
                                                                                  {
                                                                                      "lai_lac",
                                                                                      DeviceInfoNames
                                                                                      .LAILocationAreaCode
                                                                                      },
                                                                                  {
                                                                                      "lus",
                                                                                      DeviceInfoNames
                                                                                      .LocationUpdateStatus
                                                                                      }
                                                                              };

        /// <summary>
        /// Only these two report_type values are mapped; ReadDeviceInfo keeps other values as is.
        /// </summary>
        private static readonly Dictionary<string, string> ReportTypes = new Dictionary<string, string>
                                                                             {
                                                                                 {
                                                                                     "cell",
                                                                                     ResourceService.GetString(
                                                                                     "DeviceInfoReportTypePhone")
                                                                                 },
                                                                                 {
                                                                                     "sim",
                                                                                     ResourceService.GetString(
                                                                                     "DeviceInfoReportTypeSIM")
                                                                                 }
                                                                             };

        /// <summary>
        /// Status text to enum, keyed on exact spelling and case, including the space in "In
        /// Progress". GetEventStatus returns Unknown for anything not found here, e.g. "accepted"
        /// or "InProgress".
        /// </summary>
        private static readonly Dictionary<string, EventStatus> eventStatuses = new Dictionary<string, EventStatus>
                                                                                    {
                                                                                        {
                                                                                            "Unknown",
                                                                                            EventStatus.Unknown
                                                                                            },
                                                                                        {
                                                                                            "Accepted",
                                                                                            EventStatus.Accepted
                                                                                            },
                                                                                        {
                                                                                            "Incomplete",
                                                                                            EventStatus.Incomplete
                                                                                            },
                                                                                        { "Sent", EventStatus.Sent },
                                                                                        {
                                                                                            "Tentative",
                                                                                            EventStatus.Tentative
                                                                                            },
                                                                                        {
                                                                                            "Confirmed",
                                                                                            EventStatus.Confirmed
                                                                                            },
                                                                                        {
                                                                                            "Declined",
                                                                                            EventStatus.Declined
                                                                                            },
                                                                                        {
                                                                                            "Completed",
                                                                                            EventStatus.Completed
                                                                                            },
                                                                                        {
                                                                                            "Delegated",
                                                                                            EventStatus.Delegated
                                                                                            },
                                                                                        {
                                                                                            "In Progress",
                                                                                            EventStatus.InProgress
                                                                                            },
                                                                                        {
                                                                                            "Waiting",
                                                                                            EventStatus.Waiting
                                                                                            }
                                                                                    };

        private static readonly EventPriority[] eventPriorities =
            { EventPriority.None, EventPriority.Low, EventPriority.Normal, EventPriority.High };

        /// <summary>
        /// Class text to enum with exact, case-sensitive keys. GetEventClass falls back to Public
        /// for anything else, so "private" in lower case is read as Public.
        /// </summary>
        private static readonly Dictionary<string, EventClass> eventClasses = new Dictionary<string, EventClass>
                                                                                  {
                                                                                      { "Public", EventClass.Public },
                                                                                      {
                                                                                          "Personal",
                                                                                          EventClass.Personal
                                                                                          },
                                                                                      { "Private", EventClass.Private },
                                                                                      {
                                                                                          "Confidential",
                                                                                          EventClass.Confidential
                                                                                          }
                                                                                  };

        /// <summary>
        /// Accepts an optional four-digit year, then month and day. These may be followed by "T"
        /// with hours, minutes and seconds and, only after a time, by either "Z" or a signed hh:mm
        /// offset. So "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", the same with "Z" or "-05:30", and a
        /// bare "MM-dd" all match. A space instead of "T", fractional seconds or a time without
        /// seconds do not. The anchors require the whole value to match.
        /// </summary>
        private static readonly Regex dateTimeRE =
            new Regex(
                @"^(?:(?<year>\d\d\d\d)-)?(?<month>\d\d)-(?<day>\d\d)(?:T(?<hour>\d\d):(?<minute>\d\d):(?<second>\d\d)(?:(?<offset>Z)|(?:(?<offset_sign>\+|-)(?<offset_hour>\d\d):(?<offset_minute>\d\d)))?)?$");

        #endregion

        #region Fields

        /// <summary>
        /// Maps a folder name to the file system ReadDirectories built from that folder. Run
        /// assigns it before CreateDirTree reads it, so it stays null until Run gets past the root
        /// check. Its file systems reach the data store only through CreateDirTree, and only while
        /// they still have children.
        /// </summary>
        private Dictionary<string, FileSystem> _filesystems;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns without changing anything when there is no memory range named "XML" or its root
        /// element is not "reports". The probe reads only up to the root element, so the check
        /// stays cheap even for a large document.
        /// </summary>
        public override void Run()
        {
            Stream stream = DataStore.MemoryRanges.GetByName("XML").FirstOrDefault();
            if (stream != null)
            {
                var settings = new XmlReaderSettings
                                   { CheckCharacters = false, IgnoreWhitespace = true };
                // The probe reader is disposed before the real load. XmlReaderSettings leaves
                // CloseInput false by default, so disposing the reader does not close the stream,
                // which lets the same stream be rewound and read again below.
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    if (!reader.IsStartElement("reports"))
                    {
                        return;
                    }
                }

                // The probe advanced the stream. Without rewinding, the full load would start
                // mid-document and fail.
                stream.Seek(0, SeekOrigin.Begin);
                // CheckCharacters is off here too, as in the probe reader, so invalid XML
                // characters do not make this load throw.
                XDocument document = XDocument.Load(XmlReader.Create(stream, new XmlReaderSettings { CheckCharacters = false }));
                // The images and memory ranges, including the XML range itself, are dropped only
                // after the document is fully in memory. The stream read above came from that
                // collection.
                DataStore.Images.Clear();
                DataStore.MemoryRanges.Clear();

                // Media folders are searched for in the directory of the project file's path, not
                // in the current directory.
                string root = LongPath.GetDirectoryName(this.DataStore.ProjectState.FilePath);

                _filesystems = ReadDirectories(root);

                // This loop must finish before ParseReport runs. It registers the file systems in
                // the data store, and message bodies and attachments find their files only through
                // DataStore.FileSystems. Each pair is handled on its own, so a missing folder only
                // skips its own element kind.
                foreach (KeyValuePair<string, string> pair in DirectoryToElement)
                {
                    CreateDirTree(document, pair);
                }

                // Parse the individual elements.
                foreach (XElement element in document.Descendants("report"))
                {
                    ParseReport(element);
                }

                // Reached only when every report parsed without an exception escaping; the early
                // return above leaves the flag unchanged.
                this.DataStore.ProjectState.ContainsGarbage = false;
            }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Scans only the immediate subfolders of the report directory. It builds one file system,
        /// named after the folder, for each folder whose name is a DirectoryToElement key; other
        /// subfolders are ignored. An empty listed folder still yields a file system with no
        /// children, which CreateDirTree later declines to register.
        /// </summary>
        private static Dictionary<string, FileSystem> ReadDirectories(string reportDir)
        {
            var result = new Dictionary<string, FileSystem>();

            foreach (string subDir in LongDirectory.GetDirectories(reportDir))
            {
                string dirName = LongPath.GetFileName(subDir);
                if (DirectoryToElement.ContainsKey(dirName))
                {
                    var fileSystem = new FileSystem(dirName);

                    fileSystem.Children.AddRange(RecursiveReadDirs(subDir));

                    result.Add(dirName, fileSystem);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the node tree for one folder depth first, listing files before subfolders and
        /// marking every node intact. Each file's content is a single chunk covering the whole
        /// file, from offset 0 to its length, so a 2,048-byte file yields one chunk of 2,048 bytes.
        /// </summary>
        private static List<Node> RecursiveReadDirs(string path)
        {
            var result = new List<Node>();

            // files
            foreach (string filePath in LongDirectory.GetFiles(path))
            {
                //this is not a real data, it can corrupt MD5 as inf may appear several times in differrent locations
                if (LongPath.GetFileName(filePath) == "Thumbs.db")
                {
                    continue;
                }

                // Reached for every file except one named exactly "Thumbs.db". The comparison is
                // case-sensitive, so "thumbs.db" is kept.
                var fileNode = new Node(LongPath.GetFileName(filePath), NodeType.File) { Deleted = DeletedState.Intact };

                // The stream is handed to the chunk, not disposed, and stays open as the node's
                // data for later reads such as ParseMsgBody. Nothing here catches exceptions, so a
                // failing open aborts the whole scan.
                Stream stream = LongFile.OpenRead(filePath);
                var chunk = new Chunk(stream, 0, stream.Length);
                fileNode.Data = new MemoryRange(new[] { chunk });

                result.Add(fileNode);
            }

            // dirs
            foreach (string subDir in LongDirectory.GetDirectories(path))
            {
                // The "Thumbs" test below compares this name case-sensitively, so a folder named
                // "thumbs" is still read.
                string dirName = LongPath.GetFileName(subDir);

                //thumbs should be ignored since Physical or UFD extraction can fail because it is not a real folder 
                // and its content provided elsewhere inside the XML.
                if (dirName == "Thumbs")
                {
                    continue;
                }

                var dirNode = new Node(dirName, NodeType.Directory) { Deleted = DeletedState.Intact };
                dirNode.Children.AddRange(RecursiveReadDirs(subDir));

                result.Add(dirNode);
            }

            return result;
        }

        /// <summary>
        /// Applies the XML metadata for one folder kind to its file system. Each element's
        /// stored_name is a path inside that file system. When the path is found, the node takes
        /// the element's display name, timestamp and memory. When the element also carries a path,
        /// the node is moved out of the folder tree into the Media file system at that path.
        /// Elements whose stored_name is absent or not found are skipped.
        /// </summary>
        private void CreateDirTree(XDocument document, KeyValuePair<string, string> pair)
        {
            FileSystem fs;
            if (!_filesystems.TryGetValue(pair.Key, out fs))
            {
                return;
            }

            // Descendants searches the whole document at every depth, across all report elements,
            // not a single report.
            foreach (XElement element in document.Descendants(pair.Value))
            {
                string storedName = GetElementValue(element, "stored_name");

                if (string.IsNullOrEmpty(storedName))
                {
                    continue;
                }

                Node file;
                bool found = fs.TryGetByPath(storedName, out file);

                if (found)
                {
                    // Overwrites the on-disk name with the name from the XML; a missing or N/A
                    // name leaves the node with an empty name. GetTimestamp may also yield null
                    // for the creation time.
                    file.Name = GetElementValue(element, NameElement);
                    file.CreationTime = GetTimestamp(element, DateTimeElement);
                    string memory = GetElementValue(element, "memory");
                    if (!string.IsNullOrEmpty(memory))
                    {
                        file.MetaData.Add("Memory", memory);
                    }

                    // this can be file name, do not create empty files for it
                    string path = GetElementValue(element, "path");
                    if (!string.IsNullOrEmpty(path))
                    {
                        FileSystem mediaFS = GetMediaFS();

                        // The node is removed from this file system's top-level children before it
                        // is added under Media. When every child is moved out this way, the
                        // folder's file system is left empty and is not registered below.
                        fs.Children.Remove(file);

                        Node pathNode = CreatePath(mediaFS, path);
                        pathNode.Children.Add(file);
                    }
                }
            }

            // filesystems should not be empty
            if (fs.Children.Count > 0)
            {
                // An Images folder whose files were all moved to Media adds nothing here, while
                // its files stay reachable through the Media file system.
                DataStore.FileSystems.Add(fs);
            }
        }

        /// <summary>
        /// Returns the single Media file system, creating and registering it on first use. All
        /// folder kinds therefore move their files into the same tree, and repeated calls add no
        /// duplicates.
        /// </summary>
        private FileSystem GetMediaFS()
        {
            FileSystem mediaFS = DataStore.FileSystems.GetFirst(MediaFS);
            if (mediaFS == null)
            {
                mediaFS = new FileSystem(MediaFS);
                DataStore.FileSystems.Add(mediaFS);
            }
            return mediaFS;
        }

        /// <summary>
        /// Walks or creates the directory chain for path beneath root and returns the deepest
        /// directory, which becomes the moved file's parent. Slashes and colons both separate
        /// components and empty components vanish, so "Phone:/Images//Camera" gives Phone, Images,
        /// Camera. Directories of the same name are reused, so two files with one path share a
        /// parent. With no usable components the root itself is returned.
        /// </summary>
        private static Node CreatePath(Node root, string path)
        {
            string[] components = path.Split(new[] { '/', ':' }, StringSplitOptions.RemoveEmptyEntries);

            Node current = root;

            int i = 0;
            foreach (string dirName in components)
            {
                i++;

                // some files gets name from description, so they may look like: 
                // File\20110725-1048               - video file
                // or as: 
                // Thumbnails\20101102-1723.thumb   - thumbnail
                // to avoid that we ignore all paths that end with filename ".extension"
                // valid path looks like: Images\...\ScreenCapturesFolder
                if (i == components.Length && Regex.IsMatch(dirName, @".\.."))
                {
                    // Only the last component is tested. The pattern needs just a character, a dot
                    // and another character anywhere in it, so "clip.mp4" and also "v1.2" are
                    // dropped, while "ScreenCapturesFolder" becomes a directory. The file then
                    // lands in the component before it: "Images/Camera/clip.mp4" yields the Camera
                    // directory.
                    continue;
                }

                Node node = current.GetFirstNode(dirName, NodeType.Directory);
                if (node == null)
                {
                    node = new Node(dirName, NodeType.Directory);

                    current.Children.Add(node);
                }

                current = node;
            }

            return current;
        }

        /// <summary>
        /// Parses one report element: first the metadata readers, then each kind of record, each
        /// kind added to the data store as one batch. Most kinds are found with Descendants and so
        /// are picked up at any depth, while im_messages must be a direct child of the report. The
        /// order of kinds here only sets the order in which batches join the model list.
        /// </summary>
        private void ParseReport(XContainer report)
        {
            this.ReadDeviceInfo(report);
            this.ReadSIMData(report);
            this.ReadLocationInfo(report);
            this.ReadExtractionNotes(report);

            var contacts = new List<Contact>();

            foreach (XElement contact in report.Descendants("contact"))
            {
                Contact model = ParseContact(contact);
                contacts.Add(model);
            }

            DataStore.Models.AddRange(contacts);

            var smss = new List<SMS>();

            foreach (XElement sms in report.Descendants("sms_message"))
            {
                SMS model = ParseSMS(sms);
                smss.Add(model);
            }

            DataStore.Models.AddRange(smss);

            var calls = new List<Call>();

            // Calls are collected one direction at a time, so the batch holds them grouped by
            // direction rather than in document order.
            foreach (KeyValuePair<CallType, string> pair in CallTypes)
            {
                foreach (XElement call in report.Descendants(pair.Value))
                {
                    Call model = ParseCall(call, pair.Key);
                    calls.Add(model);
                }
            }

            DataStore.Models.AddRange(calls);

            var calendarEntries = new List<CalendarEntry>();

            var calendarNodes = report.Descendants("calendar");
            foreach (XElement calendar in calendarNodes)
            {
                // Only direct entry children of each calendar element are read. Tasks and notes
                // below follow the same two-level pattern.
                IEnumerable<XElement> calendarEntryNodes = calendar.Elements("entry");
                foreach (XElement entry in calendarEntryNodes)
                {
                    CalendarEntry model = this.ParseCalendarEntry(entry);
                    calendarEntries.Add(model);
                }
            }

            DataStore.Models.AddRange(calendarEntries);

            var taskEntries = new List<CalendarEntry>();

            // Task entries go through ParseCalendarEntry as well, so tasks become CalendarEntry
            // records that look just like calendar events.
            var taskNodes = report.Descendants("tasks");
            foreach (XElement task in taskNodes)
            {
                IEnumerable<XElement> taskEntryNodes = task.Elements("entry");
                foreach (XElement entry in taskEntryNodes)
                {
                    CalendarEntry model = this.ParseCalendarEntry(entry);
                    taskEntries.Add(model);
                }
            }

            DataStore.Models.AddRange(taskEntries);

            var notes = new List<Note>();

            var noteNodes = report.Descendants("notes");
            foreach (XElement note in noteNodes)
            {
                IEnumerable<XElement> noteEntryNodes = note.Elements("entry");
                foreach (XElement entry in noteEntryNodes)
                {
                    Note model = ParseNote(entry);
                    notes.Add(model);
                }
            }

            DataStore.Models.AddRange(notes);

            var mmsses = new List<MMS>();

            foreach (XElement mms in report.Descendants("mms_message"))
            {
                MMS model = this.ParseMMS(mms);
                mmsses.Add(model);
            }

            DataStore.Models.AddRange(mmsses);

            var emails = new List<Email>();

            foreach (XElement email in report.Descendants("email_message"))
            {
                Email model = this.ParseEMail(email);
                emails.Add(model);
            }

            DataStore.Models.AddRange(emails);

            var chats = new List<Chat>();

            //<im_messages>
            //    <conversation>
            //        <im_message>

            var iMessageRoots = report.Elements("im_messages");
            // Each conversation becomes one Chat. im_message elements that are not inside a
            // conversation are not read.
            foreach (XElement root in iMessageRoots)
            {
                IEnumerable<XElement> conversations = root.Elements("conversation");
                foreach (XElement conversation in conversations)
                {
                    Chat model = ParseCoversation(conversation);
                    chats.Add(model);
                }
            }

            DataStore.Models.AddRange(chats);

            var bookmarks = new List<WebBookmark>();

            // Descendants finds every browser_bookmarks container at any depth, and Elements then
            // takes only its direct bookmark children. The history and search loops below use the
            // same two-step lookup.
            foreach (XElement bookmarkNode in report.Descendants("browser_bookmarks").Elements("bookmark"))
            {
                WebBookmark bookmark = ParseWebBookmark(bookmarkNode);
                bookmarks.Add(bookmark);
            }

            DataStore.Models.AddRange(bookmarks);

            var historyEvents = new List<VisitedPage>();

            foreach (XElement historyEventNode in report.Descendants("browser_history").Elements("entry"))
            {
                VisitedPage item = ParseVisitedPage(historyEventNode);
                historyEvents.Add(item);
            }

            DataStore.Models.AddRange(historyEvents);

            var dictionary = new List<DictionaryWord>();

            // Each user_dictionary element is treated as a single word record, unlike the other
            // kinds, which are entries inside a container.
            foreach (XElement dictionaryWord in report.Descendants("user_dictionary"))
            {
                DictionaryWord word = ParseDictionaryWord(dictionaryWord);
                dictionary.Add(word);
            }

            DataStore.Models.AddRange(dictionary);

            var searchedItems = new List<SearchedItem>();

            foreach (XElement item in report.Descendants("web_searches").Elements("search"))
            {
                SearchedItem model = ParseSearchedItem(item);
                searchedItems.Add(model);
            }

            DataStore.Models.AddRange(searchedItems);
        }

        /// <summary>
        /// A missing or N/A phrase becomes an empty string, and a missing or unparsable date
        /// becomes a null timestamp.
        /// </summary>
        private static SearchedItem ParseSearchedItem(XElement searchedItem)
        {
            SearchedItem model = new SearchedItem
                                     {
                                         Value = { Value = GetElementValue(searchedItem, "search_phrase") },
                                         TimeStamp = { Value = GetTimestamp(searchedItem, "last_used_date") }
                                     };


            return model;
        }

        /// <summary>
        /// Frequency falls back to 0 when it is absent, N/A or not an integer, because
        /// GetElementInt swallows the parse failure: "12" gives 12 and "1.5" gives 0.
        /// </summary>
        private static DictionaryWord ParseDictionaryWord(XElement dictionaryWord)
        {
            DictionaryWord model = new DictionaryWord
                                       {
                                           Word = { Value = GetElementValue(dictionaryWord, "word") },
                                           Locale = { Value = GetElementValue(dictionaryWord, "locale") },
                                           Frequency = { Value = GetElementInt(dictionaryWord, "frequency") }
                                       };


            return model;
        }

        /// <summary>
        /// Always marked intact. The visit count follows GetElementInt, so an absent count reads as
        /// 0 rather than as unknown.
        /// </summary>
        private static VisitedPage ParseVisitedPage(XElement visitedPage)
        {
            VisitedPage model = new VisitedPage
                                    {
                                        Deleted = DeletedState.Intact,
                                        Title = {Value = GetElementValue(visitedPage, "title")},
                                        Url = {Value = GetElementValue(visitedPage, "url")},
                                        LastVisited = {Value = GetTimestamp(visitedPage, "last_visit_date")},
                                        VisitCount = {Value = GetElementInt(visitedPage, "visits")}
                                    };

            return model;
        }

        /// <summary>
        /// Same shape as ParseVisitedPage, plus the creation date as the bookmark's timestamp.
        /// Every bookmark is marked intact, and no deleted element is read for it.
        /// </summary>
        private static WebBookmark ParseWebBookmark(XElement webBookmark)
        {
            WebBookmark model = new WebBookmark
                                    {
                                        Deleted = DeletedState.Intact,
                                        Title = { Value = GetElementValue(webBookmark, "title") },
                                        TimeStamp = { Value = GetTimestamp(webBookmark, "creation_date") },
                                        Url = { Value = GetElementValue(webBookmark, "url") },
                                        LastVisited = { Value = GetTimestamp(webBookmark, "last_visit_date") },
                                        VisitCount = { Value = GetElementInt(webBookmark, "visits") }
                                    };
           

            return model;
        }


        /// <summary>
        /// Builds one Chat from a conversation. Each im_message becomes an InstantMessage. The
        /// earliest and latest message timestamps become the start time and the last activity, and
        /// every distinct sender or recipient identifier is added once to the participants.
        /// Messages are added in document order, and only the first usable attachment of each
        /// message is kept.
        /// </summary>
        private Chat ParseCoversation(XElement conversation)
        {
            Chat model = new Chat();
            bool hasDeleted = false;
            bool hasIntact = false;

            model.Source.Value = GetElementValue(conversation, "source");
            var participants = new HashSet<string>();

            TimeStamp start = null;
            TimeStamp last = null;

            foreach (XElement message in conversation.Elements("im_message"))
            {
                InstantMessage im = new InstantMessage();
                im.TimeStamp.Value = GetTimestamp(message, TimestampElement);
                // A message without a parsable timestamp takes no part in the start and last
                // computation. Times of 10:05, none and 09:58 give a start of 09:58 and a last
                // activity of 10:05.
                if (im.TimeStamp.Value != null)
                {
                    if (start == null || start.CompareTo(im.TimeStamp.Value) > 0)
                    {
                        start = im.TimeStamp.Value;
                    }

                    if (last == null || last.CompareTo(im.TimeStamp.Value) < 0)
                    {
                        last = im.TimeStamp.Value;
                    }
                }

                XElement to = message.Element("to");
                if (to != null)
                {
                    Party party = ParseParty(to);

                    im.To.Add(party);

                    // Participants are de-duplicated by identifier only, so one number seen under
                    // two names is kept once, with the first name. A party with neither number nor
                    // email has a null identifier, which the set also records, so only the first
                    // such party is added.
                    if (!participants.Contains(party.Identifier.Value))
                    {
                        model.Participants.Add(party);
                        participants.Add(party.Identifier.Value);
                    }
                }

                XElement from = message.Element("from");
                if (from != null)
                {
                    // Create the from party
                    Party party = ParseParty(from);
                    im.From.Value = party;

                    if (!participants.Contains(party.Identifier.Value))
                    {
                        model.Participants.Add(party);
                        participants.Add(party.Identifier.Value);
                    }
                }

                // When the body text came from a file, the body's source points at that file's
                // data.
                MemoryRange memoryRange;
                im.Body.Value = this.ParseMsgBody(message, out memoryRange);
                if (memoryRange != null)
                {
                    im.Body.Source = memoryRange;
                }

                // Enum.IsDefined with a string compares member names in exact case. Numeric text
                // such as "1", empty text and unmatched names all leave Status unset instead of
                // throwing in Enum.Parse.
                string statusStr = GetElementValue(message, StatusElement);
                if (Enum.IsDefined(typeof(MessageStatus), statusStr))
                {
                    im.Status.Value = (MessageStatus)Enum.Parse(typeof(MessageStatus), statusStr);
                }

                XElement attachments = message.Element("attachments");
                if (attachments != null)
                {
                    foreach (XElement attachment in attachments.Elements("attachment"))
                    {
                        Attachment chatAttachment = this.ParseAttachment(attachment);
                        if (chatAttachment != null)
                        {
                            // The loop stops at the first attachment ParseAttachment accepts,
                            // because a message holds a single attachment; later ones are not
                            // read.
                            im.Attachment.Value = chatAttachment;
                            break;
                        }
                    }
                }

                // A deleted value that is absent, N/A or non-numeric counts as 0, so the message
                // is intact; any other integer, such as 1 or 2, marks it deleted.
                if (GetElementInt(message, DeletedElement) != 0)
                {
                    im.Deleted = DeletedState.Deleted;

                    hasDeleted = true;
                }
                else
                {
                    im.Deleted = DeletedState.Intact;

                    hasIntact = true;
                }

                // Recomputed after every message from the flags seen so far. After the loop the
                // chat is deleted only when every message was deleted, and one intact message
                // keeps it intact. A conversation with no messages never reaches this and keeps
                // the Chat's initial state.
                if (hasDeleted && !hasIntact)
                {
                    model.Deleted = DeletedState.Deleted;
                }
                else
                {
                    model.Deleted = DeletedState.Intact;
                }

                model.Messages.Add(im);
            }

            if (start != null)
            {
                model.StartTime.Value = start;
            }

            if (last != null)
            {
                model.LastActivity.Value = last;
            }

            return model;
        }

        /// <summary>
        /// A number takes precedence over an email as the identifier, so an element with both is
        /// identified by the number; with neither, the identifier stays unset. The name is marked
        /// inferred only when internal_name is exactly "1". Values are read raw here, so an "N/A"
        /// name stays "N/A".
        /// </summary>
        private static Party ParseParty(XElement element)
        {
            var result = new Party();

            XElement nameEl = element.Element(NameElement);
            XElement inferredEl = element.Element("internal_name");
            XElement mailEl = element.Element("email");
            XElement phoneNumberEl = element.Element(NumberElement);

            if (nameEl != null)
            {
                result.Name.Value = nameEl.Value;
            }
            if (inferredEl != null && inferredEl.Value == "1")
            {
                result.Name.IsInferred = true;
            }
            if (phoneNumberEl != null)
            {
                result.Identifier.Value = phoneNumberEl.Value;
            }
            else if (mailEl != null)
            {
                result.Identifier.Value = mailEl.Value;
            }
            return result;
        }

        /// <summary>
        /// Fills the fields shared by MMS and email. From, To, Cc and Bcc elements that are empty
        /// or only white space are skipped rather than turned into empty parties. Status and
        /// Priority are set only when their text names an enum member in exact case: "High" matches
        /// MailPriority.High, while "high" or "2" leaves Priority unset.
        /// </summary>
        private void ParseMailOrMMS(XElement entry, MailMessage result)
        {
            result.Subject.Value = GetElementValue(entry, "subject");
            result.TimeStamp.Value = GetTimestamp(entry, TimestampElement);
            result.Folder.Value = GetElementValue(entry, FolderElement);

            XElement fromElement = entry.Element("from");
            if (fromElement != null && !string.IsNullOrWhiteSpace(fromElement.Value))
            {
                result.From.Value = ParseParty(fromElement);
            }
            string status = GetElementValue(entry, StatusElement);
            if (Enum.IsDefined(typeof(MessageStatus), status))
            {
                result.Status.Value = (MessageStatus)Enum.Parse(typeof(MessageStatus), status);
            }
            string priority = GetElementValue(entry, "priority");
            if (Enum.IsDefined(typeof(MailPriority), priority))
            {
                result.Priority.Value = (MailPriority)Enum.Parse(typeof(MailPriority), priority);
            }

            // Three-way flag. Absent, N/A, white space or "0" means intact, "1" means deleted, and
            // anything else, e.g. "true", is recorded as unknown.
            string deletedStr = GetElementValue(entry, DeletedElement);

            if (string.IsNullOrWhiteSpace(deletedStr) || deletedStr == "0")
            {
                result.Deleted = DeletedState.Intact;
            }
            else if (deletedStr == "1")
            {
                result.Deleted = DeletedState.Deleted;
            }
            else
            {
                result.Deleted = DeletedState.Unknown;
            }

            IEnumerable<XElement> toEntries = entry.Elements("to");
            foreach (XElement item in toEntries)
            {
                if (item != null && !string.IsNullOrWhiteSpace(item.Value))
                {
                    result.To.Add(ParseParty(item));
                }
            }

            IEnumerable<XElement> ccEntries = entry.Elements("cc");
            foreach (XElement item in ccEntries)
            {
                if (item != null && !string.IsNullOrWhiteSpace(item.Value))
                {
                    result.Cc.Add(ParseParty(item));
                }
            }

            IEnumerable<XElement> bccEntries = entry.Elements("bcc");
            foreach (XElement item in bccEntries)
            {
                if (item != null && !string.IsNullOrWhiteSpace(item.Value))
                {
                    result.Bcc.Add(ParseParty(item));
                }
            }

            // Attachments that ParseAttachment rejects, those with neither a name nor a file id,
            // are left out; the rest keep document order.
            XElement attachmentsNode = entry.Element("attachments");
            if (attachmentsNode != null)
            {
                foreach (XElement attachment in attachmentsNode.Elements("attachment"))
                {
                    Attachment newItem = this.ParseAttachment(attachment);

                    if (newItem != null)
                    {
                        result.Attachments.Add(newItem);
                    }
                }
            }

            MemoryRange bodyMemoryChunk;
            result.Body.Value = this.ParseMsgBody(entry, out bodyMemoryChunk);
            if (bodyMemoryChunk != null)
            {
                result.Body.Source = bodyMemoryChunk;
            }
        }

        /// <summary>
        /// Returns the message text, preferring the full content of the referenced file over the
        /// preview. The file reference is resolved through GetFile and used only when it names a
        /// non-empty file node. Otherwise, including when the path is unknown, the preview is
        /// returned. source is set only when the file is used. Null comes back when there is no
        /// body element or neither the file nor the preview yields text.
        /// </summary>
        private string ParseMsgBody(XElement entry, out MemoryRange source)
        {
            source = null;
            XElement messageBody = entry.Element("body");
            if (messageBody == null)
            {
                return null;
            }
            string fileId = GetElementValue(messageBody, "file");

            if (!string.IsNullOrEmpty(fileId))
            {
                Node file = this.GetFile(fileId);
                if (file != null && file.Type == NodeType.File && file.Data != null && file.Data.Length > 0)
                {
                    source = file.Data;
                    // Rewinds the shared data first. Any earlier read of the same data would
                    // otherwise leave the position at the end, and the reader would return an
                    // empty string.
                    source.Seek(0, SeekOrigin.Begin);

                    // The StreamReader leaves the file's MemoryRange open, because it is the
                    // same object that is returned as the source.
                    using (var streamReader = new StreamReader(file.Data, Encoding.UTF8, true, 1024, true))
                    {
                        // The reader picks the encoding from a byte order mark when there is one
                        // and otherwise decodes as UTF-8.
                        return streamReader.ReadToEnd();
                    }
                }
            }

            string text = GetElementValue(messageBody, "preview");
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }

            return null;
        }

        /// <summary>
        /// An MMS carries only the shared fields that ParseMailOrMMS fills.
        /// </summary>
        private MMS ParseMMS(XElement entry)
        {
            var result = new MMS();

            this.ParseMailOrMMS(entry, result);

            return result;
        }

        /// <summary>
        /// Adds the mailbox name as the account on top of the shared fields; an absent or N/A
        /// mailbox gives an empty string.
        /// </summary>
        private Email ParseEMail(XElement entry)
        {
            var result = new Email();


            this.ParseMailOrMMS(entry, result);

            result.Account.Value = GetElementValue(entry, "mailbox");
            return result;
        }

        /// <summary>
        /// Returns null only when both the name and the file id are empty or N/A. A name alone
        /// gives an attachment without data. A file id that resolves to a file node links that
        /// node's data as the source and copies its deleted state; an id that does not resolve
        /// leaves the data unset. Unlike ParseMsgBody, a zero-length file is still attached.
        /// </summary>
        private Attachment ParseAttachment(XElement element)
        {
            string fileId = GetElementValue(element, "file");
            string filename = GetElementValue(element, NameElement);

            if (string.IsNullOrEmpty(filename) && string.IsNullOrEmpty(fileId))
            {
                // legacy behavior, result is null if both filename and id are invalid
                return null;
            }

            var result = new Attachment();

            if (!string.IsNullOrEmpty(filename))
            {
                result.Filename.Value = filename;
            }

            if (!string.IsNullOrEmpty(fileId))
            {
                Node file = this.GetFile(fileId);

                // The flag test accepts any node whose type includes the File flag.
                if (file != null && (file.Type & NodeType.File) == NodeType.File && file.Data != null)
                {
                    result.Data.Source = file.Data;

                    // It unintended that we override the Deleted property of the message with the attachment property
                    // However this code may relay on the possibility that the Deleted.Source == DeletedState.Unknown
                    result.Deleted = file.Deleted;
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a report reference in two steps: the first segment names a registered file
        /// system, and the rest is a path within it. Returns null when the reference has no root or
        /// tail, when the file system is not registered, or when the path is not found, so callers
        /// only check for null. Only folders registered by CreateDirTree and the Media tree can be
        /// found.
        /// </summary>
        private Node GetFile(string path)
        {
            string rootName;
            string fileName;

            bool pathOk = SplitPath(path, out rootName, out fileName);

            if (pathOk)
            {
                FileSystem fs;

                pathOk = this.DataStore.FileSystems.TryGetByName(rootName, out fs);

                if (pathOk)
                {
                    Node node;

                    pathOk = fs.TryGetByPath(fileName, out node);

                    if (pathOk)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///     splits path "Media/Images/file.jpg" it: 
        ///     rootFileName = "Media"
        ///     tail = Images/file.jpg
        /// </summary>
        private static bool SplitPath(string path, out string root, out string tail)
        {
            root = null;
            tail = null;

            string[] vector = path.Split('/');

            // seaching for first not empty string
            root = vector.FirstOrDefault(s => !string.IsNullOrEmpty(s));
            // Leading slashes are skipped, so "/Media/x" has the root "Media"; an empty or
            // all-slash path has no root and fails.
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            // cut it from path
            int offset = path.IndexOf(root) + root.Length;
            // IndexOf finds the root at its real start, since only slashes precede it. For
            // "Media/Images/file.jpg" the offset is 5 and the tail is "/Images/file.jpg", keeping
            // its leading slash. "Media" alone leaves an empty tail and fails, while "Media/"
            // gives the tail "/".
            int count = path.Length - offset;
            var chars = new char[count];
            path.CopyTo(offset, chars, 0, count);
            tail = new string(chars);

            // should not be empty
            if (string.IsNullOrEmpty(tail))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads location_information only as a direct child of the report. GetElementValue never
        /// returns null, so one SIMData is added for each of the five keys, with an empty value
        /// when the child is absent or N/A.
        /// </summary>
        private void ReadLocationInfo(XContainer report)
        {
            XElement locationInfo = report.Element("location_information");
            if (locationInfo == null)
            {
                return;
            }

            var locations = new List<SIMData>();

            foreach (KeyValuePair<string, string> pair in LocationInfo)
            {
                string value = GetElementValue(locationInfo, pair.Key);
                if (value != null)
                {
                    locations.Add(new SIMData
                                      {
                                          Deleted = DeletedState.Intact,
                                          Name = { Value = pair.Value },
                                          Value = { Value = value },
                                          Category = { Value = "Location Area Information" }
                                      });
                }
            }

            this.DataStore.Models.AddRange(locations);
        }

        /// <summary>
        /// Searches the whole report, at any depth, for each category's element. Names and numbers
        /// are copied as raw element values, so "N/A" is kept as text here, and every entry is
        /// marked intact.
        /// </summary>
        private void ReadSIMData(XContainer report)
        {
            var simData = new List<SIMData>();

            foreach (KeyValuePair<string, string> category in SIMCategories)
            {
                foreach (XElement element in report.Descendants(category.Key))
                {
                    XElement name = element.Element(NameElement);
                    XElement number = element.Element(NumberElement);

                    if (name != null && number != null)
                    {
                        simData.Add(
                            new SIMData
                                {
                                    Deleted = DeletedState.Intact,
                                    Name = { Value = name.Value },
                                    Value = { Value = number.Value },
                                    Category = { Value = category.Value }
                                });
                    }
                }
            }

            this.DataStore.Models.AddRange(simData);
        }

        /// <summary>
        /// Uses the first extraction_notes element found anywhere in the report and ignores any
        /// later ones. Note values that are empty, N/A or only white space add nothing.
        /// </summary>
        private void ReadExtractionNotes(XContainer report)
        {
            XElement extractionNotes = report.Descendants("extraction_notes").FirstOrDefault();
            if (extractionNotes == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> pair in ExtractionNotesTranslation)
            {
                string value = GetElementValue(extractionNotes, pair.Key);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.DataStore.DeviceInfo.Add(new MetaDataField(pair.Value, value, EXTRACTION_NOTES_GROUP));
                }
            }
        }

        /// <summary>
        /// Moves general_information into the data store. Mapped device fields go into DeviceInfo;
        /// extraction times, report type, connection and selected device go into the project's
        /// extraction data; the selected model becomes the project name. Only the first
        /// general_information element is used. Connection type, manufacturer and device name are
        /// written only when the extraction data has no value for them yet, so values already
        /// present take precedence over the report.
        /// </summary>
        private void ReadDeviceInfo(XContainer report)
        {
            XElement generalInfo = report.Descendants("general_information").FirstOrDefault();
            if (generalInfo == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> pair in DeviceInfoTranslation)
            {
                string value = GetElementValue(generalInfo, pair.Key);
                if (!string.IsNullOrEmpty(value))
                {
                    // Values are stored trimmed, so " 0123 " becomes "0123"; empty or N/A values
                    // add no field.
                    this.DataStore.DeviceInfo.Add(
                        new MetaDataField(
                            pair.Value, 
                            string.IsNullOrEmpty(value) ? value : value.Trim(),
                            null,
                            null));
                }
            }

            {
                string reportType = GetElementValue(generalInfo, "report_type");
                if (!string.IsNullOrEmpty(reportType))
                {
                    // A report type of "cell" or "sim" is replaced by its resource text; any other
                    // value is stored unchanged.
                    this.DataStore.ProjectState.ExtractionData.Add(
                        new MetaDataField(
                            ResourceService.GetString("DeviceInfoReportType"),
                            ReportTypes.ContainsKey(reportType) ? ReportTypes[reportType] : reportType,
                            null,
                            null));
                }
            }

            {
                string start = GetElementValue(generalInfo, StartDateTime);
                if (!string.IsNullOrEmpty(start))
                {
                    // FixDateTimeFormat rewrites a parsable time in the current culture's format
                    // and otherwise returns the text as it was, so even an unparsable value is
                    // stored.
                    this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.START_TIME] = FixDateTimeFormat(start);                    
                }
            }

            {
                string end = GetElementValue(generalInfo, EndDateTime);
                if (!string.IsNullOrEmpty(end))
                {
                    this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.END_TIME] = FixDateTimeFormat(end);
                }
            }

            {
                string phoneTime = GetElementValue(generalInfo, PhoneDateTime);
                if (!string.IsNullOrEmpty(phoneTime))
                {
                    this.DataStore.DeviceInfo.Add(
                        new MetaDataField(
                            Data.Device.DeviceInfoNames.PhoneDateTime, 
                            FixDateTimeFormat(phoneTime),
                            null,
                            null));
                }
            }

            if (string.IsNullOrEmpty(this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.CONNECTION_TYPE]))
            {
                // The report's own value may be empty, and then the entry is simply set to an
                // empty string.
                this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.CONNECTION_TYPE] =
                    GetElementValue(generalInfo, "connection_type");
            }

            if (string.IsNullOrEmpty(this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.SELECTED_MANUFACTURER]))
            {
                this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.SELECTED_MANUFACTURER] =
                    GetElementValue(generalInfo, "selected_manufacture");
            }

            {
                string selectedModel = GetElementValue(generalInfo, "selected_model");

                // The device name is filled only while it is still empty. The project name,
                // however, is replaced whenever the report names a model, even if an earlier
                // device name was kept.
                if (string.IsNullOrEmpty(this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.SELECTED_DEVICE_NAME]))
                {
                    this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.SELECTED_DEVICE_NAME] = selectedModel;
                }

                if (!string.IsNullOrEmpty(selectedModel))
                {
                    this.DataStore.ProjectState.Name = selectedModel;
                }
            }

            {
                // UFED version
                XElement ufedVersion = generalInfo.Element("ufed_version");

                if (ufedVersion != null)
                {
                    string softVersion = GetElementValue(ufedVersion, "software");
                    string fullImageString = GetElementValue(ufedVersion, "full_image");
                    string tinyImageString = GetElementValue(ufedVersion, "tiny_image");

                    // The three version parts fill the placeholders of a resource format string in
                    // the order software, full image, tiny image; missing parts become empty
                    // strings. The unit identifier below is overwritten even when the serial is
                    // empty.
                    this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.UNIT_VERSION] =
                        string.Format(
                            ResourceService.GetString("DeviceInfoUnitVersionFullFormat"),
                            softVersion,
                            fullImageString,
                            tinyImageString);

                    string unitIdentifier = GetElementValue(ufedVersion, "serial");
                    this.DataStore.ProjectState.ExtractionData[ExtractionDataNames.UNIT_IDENTIFIER] = unitIdentifier;
                }

                IEnumerable<XElement> userElements = generalInfo.Elements("extra_user_text_fields");
                
                // Each extra_user_text_fields child of general_information is one name/value pair;
                // a pair with either side empty or N/A is skipped.
                foreach (XElement userElement in userElements)
                {
                    string name = GetElementValue(userElement, NameElement);
                    string value = GetElementValue(userElement, ValueElement);
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                    {
                        this.DataStore.DeviceInfo.Add(name, value, "Extra User Data");
                    }
                }

                // Only exactly 1 adds the field. Absent, 0 or non-numeric values add nothing, and
                // no negative field is written.
                if (GetElementInt(generalInfo, "usingclient") == 1)
                {
                    this.DataStore.DeviceInfo.Add("Client Used for Extraction", "Yes");
                }
            }
        }

        /// <summary>
        /// Normalizes a date-time string for display. Empty or null input gives an empty string.
        /// Text that DateTimeOffset.TryParse accepts under the current culture is rendered again
        /// with the default ToString, offset included. Anything else is logged as a warning and
        /// returned unchanged. The output therefore depends on the culture of the machine running
        /// it.
        /// </summary>
        public static string FixDateTimeFormat(string dateTime)
        {
            if (string.IsNullOrEmpty(dateTime))
            {
                return "";
            }

            DateTimeOffset fixedDateTime;
            if (DateTimeOffset.TryParse(dateTime, out fixedDateTime))
            {
                return fixedDateTime.ToString();
            }

            LoggerService.WriteWarning("Can not convert date time : {0}", dateTime);
            return dateTime;            
        }

        /// <summary>
        /// Builds an entry from its child elements. Every entry is marked intact, times go through
        /// GetTimestamp, and the repeat fields go through their helpers. RepeatInterval comes from
        /// repeat_every via GetElementInt, so an absent or non-numeric value gives 0.
        /// </summary>
        private CalendarEntry ParseCalendarEntry(XElement entry)
        {
            var result = new CalendarEntry
                             {
                                 Deleted = DeletedState.Intact,
                                 Subject = {Value = GetElementValue(entry, "subject")},
                                 Location = {Value = GetElementValue(entry, "location")},
                                 Details = {Value = GetElementValue(entry, "description")},
                                 Category = {Value = GetElementValue(entry, "event_type")},
                                 StartDate = {Value = GetTimestamp(entry, "start")},
                                 EndDate = {Value = GetTimestamp(entry, "end")},
                                 Reminder = {Value = GetTimestamp(entry, "alarm_time")},
                                 RepeatUntil = {Value = GetTimestamp(entry, "repeat_until")},
                                 RepeatRule = {Value = GetEventRepeatType(entry, "repeat_type")},
                                 RepeatDay = {Value = GetEventRepeatPosition(entry, "repeat_position")},
                                 RepeatInterval = {Value = (uint)GetElementInt(entry, "repeat_every")},
                                 Status = {Value = GetEventStatus(entry, StatusElement)},
                                 Class = {Value = GetEventClass(entry, "class")}
                             };


            string alarmEnabled = GetElementValue(entry, "alarm_enabled");

            if (alarmEnabled == null || alarmEnabled != "0")
            {
                result.Reminder.Value = GetTimestamp(entry, "alarm_time");
            }

            // Enum.IsDefined on a string compares member names, so "2" falls through to None,
            // while a member name in exact case parses.
            string priorityStr = GetElementValue(entry, "priority");
            if (priorityStr != null && Enum.IsDefined(typeof(EventPriority), priorityStr))
            {
                result.Priority.Value = (EventPriority)Enum.Parse(typeof(EventPriority), priorityStr);
            }
            else
            {
                result.Priority.Value = EventPriority.None;
            }

            return result;
        }

        /// <summary>
        /// Missing, empty or unknown class text all give Public, so a report without class
        /// information yields public entries. "N/A" is not in the table and so also becomes Public.
        /// </summary>
        private static EventClass GetEventClass(XElement element, string name)
        {
            XElement classnElement = element.Element(name);
            if (classnElement == null || string.IsNullOrEmpty(classnElement.Value))
            {
                return EventClass.Public;
            }

            if (eventClasses.ContainsKey(classnElement.Value))
            {
                return eventClasses[classnElement.Value];
            }

            return EventClass.Public;
        }

        /// <summary>
        /// Maps subject to the title and description to the body. All notes are marked intact, and
        /// other children of the entry are not read.
        /// </summary>
        private static Note ParseNote(XElement entry)
        {
            Note result = new Note
                              {
                                  Deleted = DeletedState.Intact,
                                  Title = { Value = GetElementValue(entry, "subject") },
                                  Body = { Value = GetElementValue(entry, "description") },
                              };

            return result;
        }

        /// <summary>
        /// Same lookup pattern as GetEventClass, but defaulting to Unknown. "N/A" and unlisted
        /// spellings give Unknown.
        /// </summary>
        private static EventStatus GetEventStatus(XElement element, string name)
        {
            XElement statusElement = element.Element(name);
            if (statusElement == null || string.IsNullOrEmpty(statusElement.Value))
            {
                return EventStatus.Unknown;
            }

            if (eventStatuses.ContainsKey(statusElement.Value))
            {
                return eventStatuses[statusElement.Value];
            }

            return EventStatus.Unknown;
        }

        /// <summary>
        /// Parses the child as an int and returns 0 for absent, N/A, non-numeric or out-of-range
        /// text, so callers cannot tell a real 0 from a missing value. "42" and " 42 " both give
        /// 42, since int.TryParse allows surrounding white space, while "4.2" gives 0.
        /// </summary>
        private static int GetElementInt(XElement element, string name)
        {
            int value;
            bool ok = int.TryParse(GetElementValue(element, name), out value);

            if (!ok)
            {
                return default(int);
            }

            return value;
        }

        /// <summary>
        /// Decodes a bit mask into RepeatDay flags. Bits 0x1 to 0x40 select Sunday through
        /// Saturday, and bits 0x100 to 0x1000 select the first to the last week of the month. "10"
        /// is 0x2|0x8, giving Monday and Wednesday; "257" is 0x100|0x1, giving Sunday in the first
        /// week. Bit 0x80 and bits above 0x1000 are ignored, and N/A, 0 or non-numeric text give
        /// None.
        /// </summary>
        private static RepeatDay GetEventRepeatPosition(XElement element, string name)
        {
            XElement dayElement = element.Element(name);
            if (dayElement == null || dayElement.Value == EmptyElement)
            {
                return RepeatDay.None;
            }

            uint repeatPos;

            bool ok = uint.TryParse(dayElement.Value, out repeatPos);
            if (!ok || repeatPos == 0)
            {
                return RepeatDay.None;
            }

            var result = RepeatDay.None;
            if ((repeatPos & 0x1) != 0)
            {
                result = result | RepeatDay.Sunday;
            }
            if ((repeatPos & 0x2) != 0)
            {
                result = result | RepeatDay.Monday;
            }
            if ((repeatPos & 0x4) != 0)
            {
                result = result | RepeatDay.Tuesday;
            }
            if ((repeatPos & 0x8) != 0)
            {
                result = result | RepeatDay.Wednesday;
            }
            if ((repeatPos & 0x10) != 0)
            {
                result = result | RepeatDay.Thursday;
            }
            if ((repeatPos & 0x20) != 0)
            {
                result = result | RepeatDay.Friday;
            }
            if ((repeatPos & 0x40) != 0)
            {
                result = result | RepeatDay.Saturday;
            }
            if ((repeatPos & 0x100) != 0)
            {
                result = result | RepeatDay.FirstInMonth;
            }
            if ((repeatPos & 0x200) != 0)
            {
                result = result | RepeatDay.SecondInMonth;
            }
            if ((repeatPos & 0x400) != 0)
            {
                result = result | RepeatDay.ThirdInMonth;
            }
            if ((repeatPos & 0x800) != 0)
            {
                result = result | RepeatDay.FourthInMonth;
            }
            if ((repeatPos & 0x1000) != 0)
            {
                result = result | RepeatDay.LastInMonth;
            }

            return result;
        }

        /// <summary>
        /// Maps a numeric repeat code to a rule: 1 day, 2 week, 3 and 4 month, 5 and 6 year. So two
        /// codes collapse into Month and two into Year. 0, N/A, non-numeric text and any other
        /// number, such as 7, give None.
        /// </summary>
        private static RepeatRule GetEventRepeatType(XElement element, string name)
        {
            XElement typeElement = element.Element(name);
            if (typeElement == null || typeElement.Value == EmptyElement)
            {
                return RepeatRule.None;
            }

            int result;
            bool ok = int.TryParse(typeElement.Value, out result);

            if (!ok)
            {
                return RepeatRule.None;
            }

            switch (result)
            {
                case 0:
                    return RepeatRule.None;

                case 1:
                    return RepeatRule.Day;

                case 2:
                    return RepeatRule.Week;

                case 3:
                    return RepeatRule.Month;

                case 4:
                    // monthly
                    return RepeatRule.Month;

                case 5:
                    return RepeatRule.Year;

                case 6:
                    // annually
                    return RepeatRule.Year;

                default:
                    return RepeatRule.None;
            }
        }

        /// <summary>
        /// Builds a call with one counterpart party whose role follows the direction: callee for
        /// outgoing, caller for incoming and missed. The name counts as inferred whenever an
        /// internal_name element is present, whatever its value, whereas ParseParty needs "1".
        /// Duration is null when absent, N/A or unparsable.
        /// </summary>
        private static Call ParseCall(XElement call, CallType type)
        {
            Call result = new Call
                              {
                                  Deleted = DeletedState.Intact,
                                  Type = { Value = type },
                                  TimeStamp = { Value = GetTimestamp(call, TimestampElement) },
                                  Duration = { Value = GetDuration(call) }
                              };

            var party = new Party
                            {
                                Identifier = { Value = GetElementValue(call, NumberElement) },
                                Name =
                                    {
                                        Value = GetElementValue(call, NameElement),
                                        IsInferred = call.Element("internal_name") != null
                                    },
                                Deleted = DeletedState.Intact
                            };


            switch (type)
            {
                case CallType.Outgoing:
                    party.Role.Value = PartyRole.Callee;
                    break;
                case CallType.Incoming:
                    party.Role.Value = PartyRole.Caller;
                    break;
                case CallType.Missed:
                    party.Role.Value = PartyRole.Caller;
                    break;
            }

            result.Parties.Add(party);

            return result;
        }

        /// <summary>
        /// A malformed duration gives null, like a missing one.
        /// </summary>
        private static TimeSpan? GetDuration(XElement element)
        {
            // TimeSpan.TryParse reads "00:01:30" as 90 seconds, but a bare integer such as "90" as
            // 90 days.
            XElement timeElement = element.Element("duration");
            if (timeElement != null && timeElement.Value != EmptyElement)
            {
                TimeSpan duration;
                if (TimeSpan.TryParse(timeElement.Value, out duration))
                {
                    return duration;
                }
            }
            return null;
        }

        /// <summary>
        /// Never returns null: a missing child or the exact text "N/A" gives an empty string. The
        /// value is the child's full text content, with the text of nested elements concatenated,
        /// and it is not trimmed.
        /// </summary>
        private static string GetElementValue(XElement element, string name)
        {
            XElement childElement = element.Element(name);

            if (childElement == null || childElement.Value == EmptyElement)
            {
                return string.Empty;
            }

            return childElement.Value;
        }

        /// <summary>
        /// Parses a child's text with dateTimeRE into a TimeStamp. A value without a year is
        /// rejected with a warning. The time part is optional and gives midnight when absent. A
        /// signed offset or "Z" produces an offset-aware stamp flagged true, and no offset gives a
        /// plain DateTime flagged false. Any exception is caught and yields null, as does an empty
        /// or non-matching value. Example: a month of 13 passes the pattern, but the DateTime
        /// constructor rejects it.
        /// </summary>
        private static TimeStamp GetTimestamp(XElement element, string name)
        {
            try
            {
                string timeStr = GetElementValue(element, name);

                // look for a supported date-time string in the value
                Match m = dateTimeRE.Match(timeStr);
                if (!m.Success)
                {
                    return null;
                }

                // pick out the fields for constructing a DateTimeOffset value
                Group g_year = m.Groups["year"];
                Group g_month = m.Groups["month"];
                Group g_day = m.Groups["day"];
                Group g_hour = m.Groups["hour"];
                Group g_minute = m.Groups["minute"];
                Group g_second = m.Groups["second"];
                Group g_offset = m.Groups["offset"];
                Group g_offset_sign = m.Groups["offset_sign"];
                Group g_offset_hour = m.Groups["offset_hour"];
                Group g_offset_minute = m.Groups["offset_minute"];

                int month, day;
                if (!g_month.Success || !g_day.Success
                    || !int.TryParse(g_month.Value, out month) || !int.TryParse(g_day.Value, out day))
                {
                    return null;
                }

                int year = 0;
                // The pattern allows "MM-dd" without a year, but such values are rejected here
                // rather than given a default year.
                bool hasYear = g_year.Success && int.TryParse(g_year.Value, out year);
                if (!hasYear)
                {
                    TraceService.Trace(TraceLevel.Warning, "Bad Time Format");
                    return null;
                }

                int hour = 0, minute = 0, second = 0;
                bool hasTime = g_hour.Success && g_minute.Success && g_second.Success &&
                               int.TryParse(g_hour.Value, out hour) &&
                               int.TryParse(g_minute.Value, out minute) && int.TryParse(g_second.Value, out second);

                DateTime t;
                if (hasTime)
                {
                    t = new DateTime(year, month, day, hour, minute, second);
                }
                else
                {
                    t = new DateTime(year, month, day);
                }

                bool hasOffset = g_offset.Success;
                int offset_hour = 0, offset_minute = 0;
                // The sign is glued to both the hour and the minute: "-05:30" gives offset_hour
                // -5 and offset_minute -30, so the TimeSpan is -5:30.
                bool hasOffsetTime = g_offset_sign.Success && g_offset_hour.Success &&
                                     g_offset_minute.Success &&
                                     int.TryParse(g_offset_sign.Value + g_offset_hour.Value, out offset_hour) &&
                                     int.TryParse(g_offset_sign.Value + g_offset_minute.Value, out offset_minute);
                if (hasOffsetTime)
                {
                    // "+02:00" gives a two-hour offset. DateTimeOffset needs an offset within
                    // fourteen hours, so "+15:00" throws and is caught below as null.
                    var offset = new TimeSpan(offset_hour, offset_minute, 0);
                    return new TimeStamp(new DateTimeOffset(t, offset), true);
                }

                // Only "Z" fills the offset group without the signed parts, so this branch means
                // UTC.
                if (hasOffset)
                {
                    //UTC
                    return new TimeStamp(new DateTimeOffset(t, new TimeSpan(0)), true);
                }

                return new TimeStamp(t, false);
            }
            catch (Exception)
            {
                TraceService.Trace(TraceLevel.Error, "Failed parsing timestamp.");
                return null;
            }
        }

        /// <summary>
        /// Builds an SMS from its text, folder, time, service center and storage. Any deleted value
        /// other than empty, N/A or "0" marks it deleted. A party is added only for a non-blank
        /// number; its role follows the type text "Outgoing" or "Incoming" exactly, and any other
        /// type leaves the role unset. An emptybodywarning of 1 replaces the body with a fixed,
        /// inferred placeholder, even if text was present.
        /// </summary>
        private static SMS ParseSMS(XElement message)
        {
            SMS result = new SMS
                             {
                                 Body = { Value = GetElementValue(message, TextElement) },
                                 Folder = { Value = GetElementValue(message, FolderElement) },
                                 TimeStamp = { Value = GetTimestamp(message, TimestampElement) },
                                 SMSC = { Value = GetElementValue(message, "smsc") },
                                 Source = { Value = GetElementValue(message, "storage") }
                             };

            string deletedStr = GetElementValue(message, DeletedElement);                   
            result.Deleted = !string.IsNullOrEmpty(deletedStr) && deletedStr != "0" 
                ? DeletedState.Deleted
                : DeletedState.Intact;

            // Trimmed before the blank test, so a number made only of spaces adds no party; the
            // name is not trimmed.
            string number = GetElementValue(message, NumberElement).Trim();
            if (!string.IsNullOrEmpty(number))
            {
                var party = new Party
                                {
                                    Identifier = { Value = number },
                                    Name = { Value = GetElementValue(message, NameElement) }
                                };


                party.Name.IsInferred = message.Element("internal_name") != null;
                party.Deleted = result.Deleted;

                switch (GetElementValue(message, TypeElement))
                {
                    case "Outgoing":
                        party.Role.Value = PartyRole.Callee;
                        break;

                    case "Incoming":
                        party.Role.Value = PartyRole.Caller;
                        break;
                }

                result.Parties.Add(party);
            }

            string status = GetElementValue(message, StatusElement);
            if (Enum.IsDefined(typeof(MessageStatus), status))
            {
                result.Status.Value = (MessageStatus)Enum.Parse(typeof(MessageStatus), status);
            }

            int emptybodyWarning = GetElementInt(message, "emptybodywarning");
            if (emptybodyWarning == 1)
            {
                result.Body.Value = "[Empty message: Check message text on the device]";
                result.Body.IsInferred = true;
            }

            return result;
        }

        /// <summary>
        /// Builds a contact from its name, memory and phone numbers, then sorts extra_field
        /// children by designation. They become notes, email and web addresses, organizations,
        /// street addresses, extra numbers or IM user ids. Designations must match exactly, and
        /// unknown designations or fields without a value element are dropped. The contact is
        /// always intact, and every entry except the IM user id copies that state.
        /// </summary>
        private static Contact ParseContact(XElement contact)
        {
            var result = new Contact();
            
            result.Deleted = DeletedState.Intact;
            result.Name.Value = GetElementValue(contact, NameElement);
            result.Source.Value = GetElementValue(contact, "memory");

            foreach (XElement phone in contact.Elements("phone_number"))
            {
                // Value and designation both go through GetElementValue, so absent parts become
                // empty strings rather than null.
                var number = new PhoneNumber(GetElementValue(phone, ValueElement),
                                             GetElementValue(phone, DesignationElement)) { Deleted = result.Deleted };
                
                result.Entries.Add(number);
            }

            foreach (XElement extra in contact.Elements("extra_field"))
            {
                XElement valueEl = extra.Element(ValueElement);
                if (valueEl == null)
                {
                    continue;
                }

                switch (GetElementValue(extra, DesignationElement))
                {
                    case "Notes":
                        result.Notes.Add(valueEl.Value);
                        break;

                    case "Email":
                        result.Entries.Add(new EmailAddress(valueEl.Value) { Deleted = result.Deleted });
                        break;

                    case "Email Work":
                        result.Entries.Add(new EmailAddress(valueEl.Value, ContactCategory.Work) { Deleted = result.Deleted });
                        break;

                    case "Email Home":
                        result.Entries.Add(new EmailAddress(valueEl.Value, ContactCategory.Home) { Deleted = result.Deleted });
                        break;

                    case "Web":
                        result.Entries.Add(new WebAddress(valueEl.Value) { Deleted = result.Deleted });
                        break;

                    case "Web Work":
                        result.Entries.Add(new WebAddress(valueEl.Value, ContactCategory.Work) { Deleted = result.Deleted });
                        break;

                    case "Web Home":
                        result.Entries.Add(new WebAddress(valueEl.Value, ContactCategory.Home) { Deleted = result.Deleted });
                        break;

                    case "Company":
                        result.Organizations.Add(new Organization { Name = { Value = valueEl.Value }, Deleted = result.Deleted });
                        break;

                    case "Address":
                        // The address parts are child elements of the value element itself. A
                        // value element holding plain text with no such children yields an address
                        // with all four parts empty.
                        var address = new StreetAddress
                        {
                            Deleted = result.Deleted,
                            Street1 = { Value = GetElementValue(valueEl, "street") },
                            City = { Value = GetElementValue(valueEl, "city") },
                            PostalCode = { Value = GetElementValue(valueEl, "zipcode") },
                            Country = { Value = GetElementValue(valueEl, "country") }
                        };

                        result.Addresses.Add(address);
                        break;

                    // The designation element that selected this case is reused as the number's
                    // type, so its type text is "Direct Call".
                    case "Direct Call":
                        XElement typeEl = extra.Element(DesignationElement);
                        result.Entries.Add(new PhoneNumber(valueEl.Value, typeEl == null ? string.Empty : typeEl.Value)
                        {
                            Deleted = result.Deleted
                        });
                        break;

                    case "IM Name":
                        result.Entries.Add(new UserID(valueEl.Value));
                        break;
                }
            }
            return result;
        }

        #endregion
    }
}
