/*
 * Displays search results as SearchItem entries collected in SearchGroups, narrows them by a
 * quick-search text, and lets the user open a result or bulk-exclude or include items through the
 * report service's exclusion manager. Bind feeds results into Groups. A change to QuickSearch runs
 * UpdateFilter, which passes Groups either a text predicate or null. A double-click on a result
 * row raises OpenResult with that row's result. The control is its own DataContext, so its XAML
 * binds directly to Groups, QuickSearch and the two commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data.Models;
using Logic.Services.Reports;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.GlobalSearchBox
{
    public partial class SearchResults : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Field initializers run before the constructor body, so ReportService must already be
        /// registered with ServiceManager when the control is created.
        /// </summary>
        private readonly ExclusionManager _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
        public event EventHandler<SearchResultEventArgs> OpenResult;
        /// <summary>
        /// Raise OpenResult event
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void OnOpenResult(SearchResultEventArgs e)
        {
            if (OpenResult != null)
            {
                OpenResult(this, e);
            }
        }

        public SearchResults()
        {
            // Groups has no change notification, so it must exist before InitializeComponent
            // creates the bindings that read it.
            Groups = new SearchGroups();
            DataContext = this;


            ExcludeAllCommand = new ActionCommand(ExcludeAll);
            IncludeAllCommand = new ActionCommand(IncludeAll);
            InitializeComponent();
        }

        private void IncludeAll()
        {
            // Clears the exclusion flag on the underlying item of every SearchItem held in any
            // group.
            _exclusionManager.SetExcluded(Groups.SelectMany(i => i).Select(r => r.Item), false);
        }

        private void ExcludeAll()
        {
            _exclusionManager.SetExcluded(Groups.SelectMany(i => i).Select(r => r.Item), true);
        }

        public SearchGroups Groups { get; private set; }

        public ICommand ExcludeAllCommand { get; private set; }

        public ICommand IncludeAllCommand { get; private set; }
        /// <summary>
        /// Appends to the existing groups without clearing them, so a second call adds to what is
        /// already shown.
        /// </summary>
        public void Bind(IEnumerable<SearchResult> results)
        {
            Groups.AddRange(results.Select(r => new SearchItem(r)));
        }

        /// <summary>
        /// Event invoked when a property changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise PropertyChanged event 
        /// </summary>
        /// <param name="propName">Property name</param>
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

        private void OnResultClick(object sender, MouseButtonEventArgs e)
        {
            // Single clicks are ignored; only a double-click opens a result.
            if (e.ClickCount == 2)
            {
                // Relies on the XAML setting each result row's Grid Tag to its SearchItem; any
                // other sender or Tag makes the cast throw.
                var item = (SearchItem)((Grid)sender).Tag;
                OnOpenResult(new SearchResultEventArgs(null, item.Result));
            }
        }

        /// <summary>
        /// Binds two-way by default, and every change, whether from the UI or from code, reapplies
        /// the filter through OnQuickSearchChanged.
        /// </summary>
        public static readonly DependencyProperty QuickSearchProperty = DependencyProperty.Register(
                                                                    "QuickSearch",
                                                                    typeof(string),
                                                                    typeof(SearchResults),
                                                                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnQuickSearchChanged));

        private static void OnQuickSearchChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ((SearchResults)dependencyObject).UpdateFilter();
        }

        public String QuickSearch
        {
            get { return (String)GetValue(QuickSearchProperty); }
            set { SetValue(QuickSearchProperty, value); }
        }

        private void UpdateFilter()
        {
            // Null, empty and whitespace-only text all remove the filter; for example, "  " trims
            // to "", so Filter(null) is called.
            if (String.IsNullOrEmpty(QuickSearch) || String.IsNullOrEmpty(QuickSearch.Trim()))
            {
                Groups.Filter(null);
                return;
            }

            Groups.Filter(FilterSearchResult);
        }

        /// <summary>
        /// An item matches when QuickSearch occurs, case-insensitively, in its title, its subtitle
        /// or any of its match strings, with null or empty candidates skipped. The search text is
        /// not trimmed here, so "rep" matches "Monthly Report" but " rep" requires the leading
        /// space.
        /// </summary>
        private bool FilterSearchResult(Object item)
        {
            var si = (SearchItem)item;

            List<string> list = new List<string>();
            list.Add(si.ViewModel.Title);
            list.Add(si.ViewModel.Subtitle);
            list.AddRange(si.Result.Matches.Select(m => m.MatchString));

            return list
                .Where(t => !String.IsNullOrEmpty(t))
                .Any(t => t.IndexOf(QuickSearch, StringComparison.OrdinalIgnoreCase) != -1);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }
    }
}
