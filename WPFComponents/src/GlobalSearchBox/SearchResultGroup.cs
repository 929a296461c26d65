/*
 * Holds the search items for one Type under that type's plural name and class icon. Each result is
 * wrapped as a SearchItem when the group is built, and the collection's default view is kept for
 * filtering. Count reads that view, and Filter replaces the view's predicate and then raises a
 * Count change so bindings read it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Data.Models;
using WPFComponents.Utils;
using ViewModels;

namespace WPFComponents.GlobalSearchBox
{
    public class SearchResultGroup : ObservableCollection<SearchItem>
    {
        public Type Type { get; set; }

        public string Name { get; private set; }

        public SearchResultGroup(Type type) : this(type, new SearchResult[0])
        {
        }

        public SearchResultGroup(Type type, IEnumerable<SearchResult> results) : 
            base(results.Select(r => new SearchItem(r)))
        {
            Type = type;
            Name = ViewModelService.GetPluralName(type);
            // The default view is taken after the base constructor has filled the collection, and
            // with no filter set it shows every item.
            _collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this);
        }

        public IEnumerable<SearchItem> LimitedResults
        {
            // Takes from the collection itself rather than the filtered view, so items hidden by
            // the filter can still appear here.
            get { return this.Take(3); }
        }

        public BitmapSource Icon
        {
            get { return ViewModelService.GetClassIcon(Type).GetBitmapSource(); }
        }

        private readonly ListCollectionView _collectionView;
        /// <summary>
        /// Counts only the items the current filter accepts, so 5 items with 2 rejected gives 3.
        /// </summary>
        public int Count
        {
            get { return _collectionView.Count; }
        }

        public void Filter(Predicate<object> predicate)
        {
            _collectionView.Filter = predicate;
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }
    }
}
