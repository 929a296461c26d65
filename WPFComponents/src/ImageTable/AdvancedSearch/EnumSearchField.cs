using System;
using System.Linq;
using WPFComponents.Utils.Converters;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Multi-select filter whose choices are all the values of the enum T, labelled by GetText.
    /// </summary>
    public class EnumSearchField<T> : MultiSelectSearchField<T>
        where T : struct
    {
        public EnumSearchField(int index, string name, string title)
            : base(index, name, title)
        {
            Values.AddRange(Enum.GetValues(typeof(T)).Cast<T>().Distinct()
                .Select(v => new MultiSelectValueViewModel<T>(v, GetText(v))));
        }

        /// <summary>
        /// The label of one choice, the value's localized text by default; called from the
        /// constructor, so overrides must not rely on their own fields.
        /// </summary>
        public virtual string GetText(T value)
        {
            return EnumToStringConverter.ConvertToString((Enum)(object)value);
        }
    }
}
