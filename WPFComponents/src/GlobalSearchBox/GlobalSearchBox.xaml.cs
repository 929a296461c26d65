/*
 * Drives a search box control that runs each named search provider except the all-projects one on
 * the entered text. It groups each provider's hits by item type into an expandable per-provider
 * list shown in a popup. Setting SearchString is the entry point: it rebuilds Results, opens the
 * popup and saves the string, whose returned history becomes EnteredValues. Editing the text
 * itself only closes the popup. Clicking or pressing Enter on a list item, the show-all button or
 * the project command each close the popup and publish a SearchResultEventArgs with the search
 * string and the chosen results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Models;
using Logic.Services.Search;
using Microsoft.Practices.Prism.Events;
using WPFComponents.Services.Events.GlobalSearsh;
using WPFComponents.Services.SaveSearchEntriesService;
using WPFComponents.Utils.MVVM;
using Key = System.Windows.Input.Key;

namespace WPFComponents.GlobalSearchBox
{
	/// <summary>
	///     Interaction logic for GlobalSearchBox.xaml
	/// </summary>
	public partial class GlobalSearchBox : INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Supplies the saved history of global search strings and stores each search that reaches
		/// the provider loop.
		/// </summary>
		private SavedSearchEntriesService _searchEntiresService;
		private List<string> _enteredValues;
		private bool _searchFinished;
		private string _searchString;

		#endregion

		#region Constructors

		public GlobalSearchBox()
		{
			_searchEntiresService = ServiceManager.Get<SavedSearchEntriesService>();
			OpenProjectResultCommand = new ActionCommand<SearchResultProject>(OpenProjectResultCommand_Execute);
			InitializeComponent();

			// The control is its own data context, so bindings in its XAML resolve against these
			// properties.
			DataContext = this;
			Results = new ObservableCollection<SearchResultProject>();
			_enteredValues =
				new List<string>(_searchEntiresService.GetSearchStrings(SavedSearchEntryCategory.GlobalSearch));
			// Only collapsing, not Hidden, resets the search, which through the SearchString
			// setter clears the results.
			IsVisibleChanged += (s, e) =>
						{
							if (Visibility.Equals(Visibility.Collapsed)) SearchString = string.Empty;
						};
			// Editing the text closes any open popup; results are rebuilt only when SearchString
			// changes.
			SearchBox.TextChanged += SearchBox_TextChanged;
		}

		#endregion

		#region Public Properties

		public ObservableCollection<SearchResultProject> Results { get; private set; }

		public List<string> EnteredValues
		{
			get { return _enteredValues; }
			private set
			{
				_enteredValues = value;
				OnPropertyChanged("EnteredValues");
			}
		}

		public ICommand OpenProjectResultCommand { get; set; }

		#endregion

		#region Private Methods

		/// <summary>
		/// Every open action goes through here: the popup closes, then the arguments are published
		/// to OpenGlobalSearchResultEvent subscribers.
		/// </summary>
		private void OnOpenResult(SearchResultEventArgs e)
		{
			ResultsPopUp.IsOpen = false;
			ServiceManager.Get<IEventAggregator>().GetEvent<OpenGlobalSearchResultEvent>().Publish(e);
		}

		private void OpenProjectResultCommand_Execute(SearchResultProject parameter)
		{
            // Flattens the project's groups into one sequence of results, e.g. two groups of 3 and
            // 2 items give 5 results.
            OnOpenResult(new SearchResultEventArgs(SearchString,
				                                   parameter.Results.SelectMany(p => p).Select(i => i.Result)));
		}

		#endregion

		#region Public Serach Box

		public string SearchString
		{
			get { return _searchString; }
			set
			{
				// Returning on an unchanged value stops repeated rebuilds and ends the recursion
				// RebuildResults starts when it copies the box text in.
				if (_searchString == value) return;
				_searchString = value;
				if (string.IsNullOrEmpty(_searchString))
				{
					Results.Clear();
					TotalResults = 0;
				}
				OnPropertyChanged("SearchString");
				CalculateAndOpenResultDropDown();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propName)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propName));
		}

		#endregion

		#region Results Handling

		private void RebuildResults()
		{
			_searchFinished = false;
			// If the box text differs from the stored string, assigning it goes through the
			// setter, which calls back into this method with matching values and does the real
			// rebuild; this outer call then just returns.
			if (_searchString != SearchBox.Text)
			{
				SearchString = SearchBox.Text;
				_searchFinished = true;
				return;
			}

			Results.Clear();
			// The field is reset without notification; TotalResults is raised once the new count
			// is known.
			_totalResults = 0;
			int totalCount = 0;

			// Whitespace-only input, such as three spaces, leaves Results empty and saves nothing
			// to the history.
			if (string.IsNullOrEmpty(SearchString) || string.IsNullOrEmpty(SearchString.Trim()))
			{
				_searchFinished = true;
				return;
			}

			var gsAll = ResourceService.GetString("LogicServicesSearchAllProjects");
			// The provider named by the all-projects resource string and unnamed providers are
			// skipped; each remaining provider adds one SearchResultProject, even with zero hits.
			foreach (ISearchProvider provider in SearchService.Providers
					.Where(provider => string.Compare(provider.Name, gsAll) != 0 && !string.IsNullOrEmpty(provider.Name)))
			{
				var projectResults = new SearchResultProject(provider.Name);

				var models = provider.Search(new global::Utils.Search.SearchTerm(SearchString, false, false)).ToList();
				totalCount += models.Count();
				// Hits are grouped by the item's type via SafeGetType, e.g. two hits of one type
				// and one of another give two groups.
				foreach (var g in models.GroupBy(r => TypeGroupingHelper.SafeGetType(r.Item)))
					projectResults.Add(new SearchResultGroup(g.Key, g));

				Results.Add(projectResults);
			}

			// A single provider's list is expanded at once.
			if (Results.Count == 1)
				Results[0].IsExpanded = true;

			TotalResults = totalCount;
			NoResultFound = TotalResults == 0;
			_searchFinished = true;
            // The saved-history call returns the list that becomes the new EnteredValues.
            EnteredValues =
                new List<string>(_searchEntiresService.SaveSearchString(SearchString,
                                                                        SavedSearchEntryCategory.GlobalSearch));
		}

		private int _totalResults;

		public int TotalResults
		{
			get { return _totalResults; }
			set
			{
				_totalResults = value;
				OnPropertyChanged("TotalResults");
			}
		}

		private bool _noResultFound;

		public bool NoResultFound
		{
			get { return _noResultFound; }
			set
			{
				_noResultFound = value;
				OnPropertyChanged("NoResultFound");
			}
		}

		#endregion

		#region External Controls Handlers

		private void OpenFullSearch()
		{
            // Unlike the project command, this gathers hits from every provider: projects, then
            // groups, then items.
            OnOpenResult(new SearchResultEventArgs(SearchString,
			                                       Results.SelectMany(p => p).SelectMany(g => g).Select(i => i.Result)));
		}

		private void ShowAllButton_Click(object sender, RoutedEventArgs e)
		{ OpenFullSearch(); }

		private void ModelResultsList_MouseUp(object sender, MouseButtonEventArgs e)
		{
			var box = (ListBox) sender;
			OpenSelectedItem(box);
		}

		private void OpenSelectedItem(ListBox box)
		{
			var item = box.SelectedItem as SearchItem;
			if (item == null) return;
			OnOpenResult(new SearchResultEventArgs(SearchString, item.Result));
		}

		private void ModelResultsList_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
				OpenSelectedItem((ListBox) sender);
		}

		private void ModelResultsList_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var box = (ListBox) sender;
			box.SelectedItem = null;
		}

		/// <summary>
		/// Moving keyboard focus onto a list item selects its data item, so Enter in
		/// ModelResultsList_KeyUp opens what has focus; losing focus clears the selection again.
		/// </summary>
		private void ModelResultsList_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var box = (ListBox) sender;
			if (e.NewFocus is ListBoxItem)
			{
				var item = (ListBoxItem) e.NewFocus;
				box.SelectedItem = box.ItemContainerGenerator.ItemFromContainer(item);
			}
		}

		private void UserControl_LostFocus(object sender, RoutedEventArgs e)
		{
			// Popup content is not part of the control's visual tree, so both must be checked
			// before closing.
			if (!IsKeyboardFocusWithin && !ResultsPopUp.IsKeyboardFocusWithin) 
				ResultsPopUp.IsOpen = false;
		}

		private void ShowAllButton_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Enter:
					OpenFullSearch();
					break;
			}
		}
		private void CalculateAndOpenResultDropDown()
		{
				RebuildResults();
				// The popup opens after every SearchString change, even when it was set to empty.
				ResultsPopUp.IsOpen = true;
		}

		private void ShowAllButton_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			// Up returns focus to the search box only when the key event reports IsToggled.
			if (e.Key == Key.Up && e.IsToggled) SearchBox.Focus();
		}

		private void SearchBox_TextChanged(object sender, EventArgs e)
		{
			ResultsPopUp.IsOpen = false;
		}

		#endregion
	}
}
