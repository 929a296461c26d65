using System.ComponentModel;
using WPFComponents.ImageTable.AdvancedSearch.Converters;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Modes of used operators in size search criteria
    /// </summary>
    [TypeConverter(typeof(SizeOperatorTypeToStringConverter))]
    public enum SizeOperatorType
    {
        GreaterThan,
        LessThan,
        EqualsTo,
    }
}
