/*
 * Enumerates the kinds of nodes a project tree can hold, from Root and collections through files,
 * directories, shortcuts, data models, reports, analytics and scanner entries. Unknown is pinned
 * to minus one and Root to zero, and every later member takes the previous value plus one, in
 * declaration order. Some members carry a DescriptionAttribute with display text, which can differ
 * from the member name and is shared by several members.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace WPFComponents.ProjectTree
{
    public enum ProjectNodeType
    {
        /// <summary>
        /// Set below zero so it sits apart from the run that starts at Root.
        /// </summary>
        [Description("Unknown")]
        Unknown = -1,
        [Description("Project")]
        Root = 0,
        /// <summary>
        /// Implicitly 1; values count on from here, so Image is 2 and DirectoryIntact 13, and
        /// inserting or moving a member renumbers every member after it.
        /// </summary>
        ImageCollection,
        Image,
        FileSystemCollection,
        FileSystem,
        FileIntact,
        FileIntactEmpty,
        FileDeleted,
        FileDeletedEmpty,
        FileEmbedding,
        FileEmbeddingDeleted,
        FileEmbedded,
        FileEmbeddedDeleted,
        [Description("Directory")]
        DirectoryIntact,
        [Description("Deleted Directory")]
        DirectoryDeleted,
        MemoryRangeCollection,
        MemoryRange,
        TagCollection,
        TagGroup,
        /// <summary>
        /// This text is shared with LinkFileIntactEmpty and LinkUnknown, so a description alone
        /// cannot tell these members apart.
        /// </summary>
        [Description("Shortcut")]
        LinkFileIntact,
        [Description("Shortcut")]
        LinkFileIntactEmpty,
        [Description("Deleted Shortcut")]
        LinkFileDeleted,
        [Description("Deleted Shortcut")]
        LinkFileDeletedEmpty,
        [Description("Directory Shortcut")]
        LinkDirectoryIntact,
        [Description("Deleted Directory Shortcut")]
        LinkDirectoryDeleted,
        /// <summary>
        /// Members without a Description attribute, like Models here, give no attribute when one is
        /// read by reflection.
        /// </summary>
        Models,
        ModelSMS,
        [Description("Phonebook")]
        ModelContact,
        [Description("Calls log")]
        ModelCallLog,
        [Description("Emails")]
        ModelEmails,
        ModelGeneric,
        ModelCalendar,
        ModelLocation,
        ModelJourney,
        [Description("IM")]
        ModelInstantMessage,
        ModelCoordinate,
        DataFiles,
        [Description("Images")]
        DataImages,
        [Description("Videos")]
        DataVideos,
        [Description("Audio")]
        DataAudio,
        [Description("Texts")]
        DataText,
        [Description("Databases")]
        DataBase,
        [Description("Configurations")]
        Configuration,
        Applications,
        DeviceInfo,
        ExtractionData,
        ReportCollection,
        [Description("Document")]
        Report,
        ReportPdf,
        ReportXls,
        Bookmark,
        [Description("Multimedia Messages")]
        ModelMMS,
        [Description("Log Entries")]
        ModelLogEntry,
        [Description("Bluetooth Devices")]
        ModelBluetoothDevice,
        ModelNote,
        [Description("Chats")]
        ModelChat,
        [Description("Website Visits")]
        ModelVisitedPage,
        [Description("Cookies")]
        ModelCookie,
        /// <summary>
        /// Its value follows ModelCookie, not the other Link members, since values go by position.
        /// </summary>
        [Description("Shortcut")]
        LinkUnknown,
        [Description("Applications Usage")]
        ModelApplicationUsage,
        [Description("Dictionary")]
        ModelDictionaryWord,
        [Description("Passwords")]
        ModelPassword,
        [Description("SIM Card Data")]
        ModelSIMData,
        [Description("Voicemails")]
        ModelVoicemail,
        [Description("Wireless Networks")]
        ModelWirelessNetwork,
        [Description("Installed Applications")]
        ModelInstalledApplication,
        [Description("Accounts")]
        ModelUserAccount,
        [Description("Notes & Bookmarks")]
        EntityBookmark,
        IPConnection,
        WatchLists,
        WatchList,
        TimeLine,
        Map,
        Carving,
        CarvingStrings,
        CarvingImages,
        MalwareScanner,
        MalwareScannerInfected,
        InfectedFile,
        [Description("Recently Used Apps")]
        ModelSearchedItem,
        [Description("Shared files")]
        ModelSharedFile,
        ModelMap,
        [Description("Analytics")]
        ProjectAnalytics,
        ActivityAnalytics,
        ActivityAnalyticsPhones,
        ActivityAnalyticsEmails,
        ActivityAnalyticsWhatsApp,
        ActivityAnalyticsSkype,
        ActivityAnalyticsBlackBerryMessenger,
        ActivityAnalyticsEmail,
        /// <summary>
        /// DescriptionAttribute is the full name of the same attribute written as Description
        /// above.
        /// </summary>
        [DescriptionAttribute("Device Locations")]
        DeviceLocations
    }
}
