namespace Infrastructure
{
    /// <summary>
    /// New and Append are the two display modes passed to GetDataContents. Callers name them
    /// by what each node or displayer does with them; those names are aliases of the two.
    /// </summary>
    public enum DisplayMethod
    {
        New,
        Append,

        Auto = New, Artifacts = New, Binary = New, Data = New, DataChange = New, Default = New,
        Display = New, Documents = New, Full = New, FullDisplay = New, Grid = New, Hex = New,
        Main = New, None = New, Normal = New, Register = New, ReplaceAll = New, SetData = New,
        Table = New, TableView = New, ToQueryResults = New, Tree = New, WPFControl = New,

        CurrentlySelected = Append, Decorations = Append, DisplayInternal = Append,
        Highlight = Append, Highlights = Append, HighlightsFirst = Append, HexViewer = Append,
        JumpIn = Append, SelectionChange = Append, TextSearch = Append, Tooltip = Append
    }

    /// <summary>
    /// Members carry implicit values from Unknown as zero, so inserting or reordering one shifts
    /// every value after it.
    /// </summary>
    public enum TreeNodeCategories
    {
        Unknown,
        ExtractionSummary,
        DeviceInfo,
        Images,
        MemoryRanges,
        FileSystems,
        AnalyzedData,
        DeviceLocations,
        DataFiles,
        Carving,
        Tags,
        TimeLine,
        WatchLists,
        Maleware,
        Analytics,
        ProjectAnalitics,
        Bookmarks,
        EntityBookmarks,
        Reports,
        CameraEvidence,
        PhoneEvidence
    }
}
