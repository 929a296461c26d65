using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WPFComponents.GlobalSearchBox
{
    /// <summary>
    /// Search results grouped by the type of the item found, one group per type in the order the
    /// types are first met. A filter applies to every group.
    /// </summary>
    public class SearchGroups : ObservableCollection<SearchResultGroup>
    {
        private Predicate<object> _filter;

        public void AddRange(IEnumerable<SearchItem> items)
        {
            foreach (var item in items)
            {
                var type = item.Item.GetType();
                var group = this.FirstOrDefault(g => g.Type == type);
                if (group == null)
                {
                    group = new SearchResultGroup(type);
                    group.Filter(_filter);
                    Add(group);
                }
                group.Add(item);
            }
        }

        public void Filter(Predicate<object> predicate)
        {
            _filter = predicate;
            foreach (var group in this)
            {
                group.Filter(predicate);
            }
        }
    }
}
