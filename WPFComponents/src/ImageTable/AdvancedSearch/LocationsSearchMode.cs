using System.ComponentModel;
using WPFComponents.ImageTable.AdvancedSearch.Converters;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Modes of search criteria which involve with whether locations are present
    /// </summary>
    [TypeConverter(typeof(LocationsSearchModeToStringConverter))]
    public enum LocationsSearchMode
    {
        All,
        Without,
        With,
    }
}
