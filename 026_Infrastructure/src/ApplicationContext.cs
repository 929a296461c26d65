namespace Infrastructure
{
    /// <summary>
    /// New and Append are the two display modes passed to GetDataContents.
    /// </summary>
    public enum DisplayMethod
    {
        New,
        Append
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
