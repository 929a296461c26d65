/*
 * Enumerates the kinds of project tree node, each pinned to an explicit integer; values run
 * without gaps from 0 through 90, with Unknown set apart at -1.
 */
namespace Presentation.ProjectTree
{
    /// <summary>
    /// Enum to define all types of nodes in the project tree
    /// </summary>
    /// <remarks>
    /// The integer values are used in the sorting of the nodes in the ProjectTreeController.
    /// </remarks>
    public enum ProjectNodeType
    {
        /// <summary>
        /// Unknown is the only negative value, so a default-initialized ProjectNodeType is Root
        /// (0), not Unknown; code that needs an unset marker must assign Unknown explicitly.
        /// </summary>
        Unknown = -1,
        Root = 0,
        ImageCollection = 1,
        Image = 2,
        FileSystemCollection = 3,
        FileSystem = 4,
        FileIntact = 5,
        FileIntactEmpty = 6,
        FileDeleted = 7,
        FileDeletedEmpty = 8,
        FileEmbedding = 9,
        FileEmbeddingDeleted = 10,
        FileEmbedded = 11,
        FileEmbeddedDeleted = 12,
        DirectoryIntact = 13,
        DirectoryDeleted = 14,
        MemoryRangeCollection = 15,
        MemoryRange = 16,
        TagCollection = 17,
        TagGroup = 18,
        LinkFileIntact = 19,
        LinkFileIntactEmpty = 20,
        LinkFileDeleted = 21,
        LinkFileDeletedEmpty = 22,
        LinkDirectoryIntact = 23,
        LinkDirectoryDeleted = 24,
        Models = 25,
        /// <summary>
        /// Related kinds are not always adjacent: ModelSMS is 26 but ModelMMS is 51, so any
        /// ordering by value places other node kinds between them.
        /// </summary>
        ModelSMS = 26,
        ModelContact = 27,
        ModelCallLog = 28,
        ModelEmails = 29,
        ModelGeneric = 30,
        ModelCalendar = 31,
        ModelLocation = 32,
        ModelJourney = 33,
        ModelInstantMessage = 34,
        ModelCoordinate = 35,
        DataFiles = 36,
        DataImages = 37,
        DataVideos = 38,
        DataAudio = 39,
        DataText = 40,
        DataBase = 41,
        Configuration = 42,
        Applications = 43,
        DeviceInfo = 44,
        ExtractionData = 45,
        ReportCollection = 46,
        Report = 47,
        ReportPdf = 48,
        ReportXls = 49,
        Bookmark = 50,
        ModelMMS = 51,
        ModelLogEntry = 52,
        ModelBluetoothDevice = 53,
        ModelNote = 54,
        ModelChat = 55,
        ModelVisitedPage = 56,
        ModelCookie = 57,
        /// <summary>
        /// LinkUnknown (58) sits apart from the other Link members, which occupy 19 through 24.
        /// </summary>
        LinkUnknown = 58,
        ModelApplicationUsage = 59,
        ModelDictionaryWord = 60,
        ModelPassword = 61,
        ModelSIMData = 62,
        ModelVoicemail = 63,
        ModelWirelessNetwork = 64,
        ModelInstalledApplication = 65,
        ModelUserAccount = 66,
        EntityBookmark = 67,
        IPConnection = 68,
        WatchLists = 69,
        WatchList = 70,
        TimeLine = 71,
        Map = 72,
        Carving = 73,
        CarvingStrings = 74,
        CarvingImages = 75,
        MalwareScanner = 76, 
        MalwareScannerInfected = 77,
        InfectedFile = 78,
        ModelSearchedItem = 79,
        ModelSharedFile = 80,
        ModelMap = 81,
        ProjectAnalytics = 82,
        /// <summary>
        /// ActivityAnalytics (83) comes just before its specialized members, 84 through 89, which
        /// share its name as a prefix.
        /// </summary>
        ActivityAnalytics = 83,
        ActivityAnalyticsPhones = 84,
        ActivityAnalyticsEmails = 85,
        ActivityAnalyticsWhatsApp = 86,
        ActivityAnalyticsSkype = 87,
        ActivityAnalyticsBlackBerryMessenger = 88,
        ActivityAnalyticsEmail = 89,
        /// <summary>
        /// DeviceLocations holds the highest value; a new member would take 91 to keep existing
        /// values, and their relative order, unchanged.
        /// </summary>
        DeviceLocations = 90
    }
}
