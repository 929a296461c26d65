using System.ComponentModel;
using WPFComponents.ImageTable.AdvancedSearch.Converters;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Modes of search criteria which involve with whether attachments are present
    /// </summary>
    [TypeConverter(typeof(AttachmentsSearchModeToStringConverter))]
    public enum AttachmentsSearchMode
    {
        All,
        Without,
        With,
    }
}
