using System.Collections.Generic;
using System.Linq;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Filters files by the kinds of events they were attached to, chosen from the kinds present.
    /// </summary>
    public class RelatedEventTypeSearchField : MultiSelectSearchField<RelatedEventType>
    {
        public RelatedEventTypeSearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }

        public RelatedEventTypeSearchField(int index, string name, string title, IEnumerable<RelatedEventType> types)
            : this(index, name, title)
        {
            Values.AddRange(types.Select(t => new MultiSelectValueViewModel<RelatedEventType>(t, t.ToString())));
        }
    }
}
