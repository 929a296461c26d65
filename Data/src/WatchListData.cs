/*
 * Holds one watch list's id, name, auto-load flag and search results, and forwards each change to
 * the results collection as a ResultsChanged event whose arguments are the collection's change
 * arguments.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Data.Models;

namespace Data
{
    using System;
    using System.Collections.Generic;

    public class WatchListData
    {
        private readonly ObservableCollection<SearchResult> _results;
        
        public event EventHandler ResultsChanged;

        public WatchListData(Guid id, string name, IEnumerable<SearchResult> results, bool isLoadAutomatically)
        {
            WatchListName = name;
            WatchListId = id;
            IsLoadAutomatically = isLoadAutomatically;
            // With null results no collection is made: Results stays null, ResultsCount gives 0
            // and ResultsChanged never fires.
            if (results != null)
            {
                // The results are copied into a new collection, so later changes to the passed
                // sequence are not seen here.
                _results = new ObservableCollection<SearchResult>(results);
                _results.CollectionChanged += new NotifyCollectionChangedEventHandler(ResultCollectionChanged);
            }
        }

        private void ResultCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ResultsChanged != null)
            {
                ResultsChanged(this, e);
            }
        }

        public string WatchListName { get; private set; }
        public Guid WatchListId { get; private set; }
        public bool IsLoadAutomatically { get; private set; }

        public int ResultsCount
        {
            get
            {
                // Count() is the LINQ extension, and on a collection it reads the Count property
                // directly.
                if (_results != null)
                    return _results.Count();
                return 0;
            }
        }

        public ObservableCollection<SearchResult> Results
        {
            get { return _results; }
        }
    }
}
