using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LorroTix.Filters
{
    /// <summary>
    /// A filter made of other filters: an item passes when it passes every one of them, so an empty
    /// group passes everything. Adding or removing filters raises Filters' CollectionChanged; a
    /// change inside any member filter is raised again as the group's own PropertyChanged.
    /// </summary>
    public class FilterGroup : Filter
    {
        private readonly ObservableCollection<Filter> _filters = new ObservableCollection<Filter>();
        private readonly List<Filter> _watchedFilters = new List<Filter>();

        public FilterGroup()
        {
            _filters.CollectionChanged += OnFiltersCollectionChanged;
        }

        public ObservableCollection<Filter> Filters
        {
            get { return _filters; }
        }

        public override bool PassesFilter(object item)
        {
            foreach (var filter in _filters)
            {
                if (filter != null && !filter.PassesFilter(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Watches exactly the filters now in the group; a Reset carries no old items, so the
        /// watched list is rebuilt on every change.
        /// </summary>
        private void OnFiltersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var filter in _watchedFilters)
            {
                filter.PropertyChanged -= OnMemberFilterPropertyChanged;
            }
            _watchedFilters.Clear();
            foreach (var filter in _filters)
            {
                if (filter != null)
                {
                    filter.PropertyChanged += OnMemberFilterPropertyChanged;
                    _watchedFilters.Add(filter);
                }
            }
        }

        private void OnMemberFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Filters");
        }
    }
}
