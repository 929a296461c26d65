/*
 * Kinds of saved search entries; TableSearch is zero, the default.
 */
namespace WPFComponents.Services.SaveSearchEntriesService
{
    public enum SavedSearchEntryCategory
    {
        TableSearch,
        AdvancedSearch,
        GlobalSearch,
        WatchListSearch
    }
}
