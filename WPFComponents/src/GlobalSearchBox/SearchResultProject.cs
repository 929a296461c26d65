/*
 * Holds result groups under a project name, with an expanded flag for the view. Count adds up the
 * filtered counts of all its groups. Filter sets a predicate on the project's own default view,
 * which picks the groups that are shown, and then raises a Count change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Data.Models;

namespace WPFComponents.GlobalSearchBox
{
    public class SearchResultProject : ObservableCollection<SearchResultGroup>
    {
        public string Name { get; private set; }

        public SearchResultProject(string name) : this(name, new SearchResultGroup[0])
        {
        }

        public SearchResultProject(string name, IEnumerable<SearchResultGroup> results) : 
            base(results.Select(r => new SearchResultGroup(r.Type)))
        {
            Name = name;
            _collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this);
        }

        private bool _isExpanded;

        public IEnumerable<SearchResultGroup> LimitedResults
        {
            // Takes the first three groups of the collection and ignores the project's filter.
            get { return this.Take(3); }
        }

        public IEnumerable<SearchResultGroup> Results
        {
            get { return this; }
        }

        private readonly ListCollectionView _collectionView;
        public int Count
        {
            get
            {
                // Adds each group's filtered Count over every group, including groups the project
                // filter hides, so groups with 2 and 3 visible items give 5.
                int result = 0;
                SearchResultGroup group;
                foreach (var grp in this)
                {
                    group = grp;
                    result += group.Count;
                }
                return result;
            }
        }

        
        public void Filter(System.Predicate<object> predicate)
        {
            _collectionView.Filter = predicate;
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // The event is raised only when the value really changes, so setting the same
                // value again notifies no one.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsExpanded"));
                }
            }
        }
    }
}
