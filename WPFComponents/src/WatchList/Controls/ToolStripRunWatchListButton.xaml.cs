/*
 * Backs a toolbar button that opens a context menu for choosing watch lists and running them on
 * the active project. The constructor copies the service's watch list descriptors into an
 * observable collection, subscribes to descriptor and active-project changes, and binds the
 * control to itself. Clicking the button resets every check mark from the project's active watch
 * lists and toggles the menu. The run command then activates checked watch lists and deactivates
 * unchecked ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Resources;
using Data;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Services.WatchLists;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.WatchList.Controls
{
	public partial class ToolStripRunWatchListButton : INotifyPropertyChanged
    {
		private ObservableCollection<WatchListDescriptor> _watchlists;
        private ICommand _runWatchListCommand;

		public ToolStripRunWatchListButton()
		{
			//the below code comes before InitializeComponent because changes to WatchLists caused by
			// InitializeComponent need to be reflected in the watchlists collection

			LoadWatchLists();
			_runWatchListCommand = new ActionCommand(RunWatchLists);

			InitializeComponent();
			// Binding to itself lets the XAML reach WatchLists, ActiveProjectName and RunCommand
			// directly.
			DataContext = this;
		}

        #region Watch Lists

		private void LoadWatchLists()
		{
		    // Takes a snapshot of the current descriptors, so later service changes reach it only
		    // through WatchlistsChanged.
		    _watchlists = new ObservableCollection<WatchListDescriptor>(WatchListsService.Descriptors);
			WatchListsService.DescriptorsCollectionChangedEvent += WatchlistsChanged;
			ProjectService.ActiveProjectChanged += ActiveProjectNameChanged;
		}

		 private void ActiveProjectNameChanged(object sender, ProjectEventArgs e)
		 {
			// The caption is computed on each read, so this notification is what makes bindings
			// refresh it for the new project.
			OnPropertyChanged("ActiveProjectName");
		 }

		private void WatchlistsChanged(object sender, EventArgs e)
		{
			NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs = e as NotifyCollectionChangedEventArgs;
			// Only collection-change arguments carry item lists; any other event argument is
			// ignored.
			if (notifyCollectionChangedEventArgs == null) return;

			// Only Add and Remove are mirrored; Replace, Move and Reset leave the local collection
			// unchanged.
			switch (notifyCollectionChangedEventArgs.Action)
			{

				case NotifyCollectionChangedAction.Add:
					foreach (WatchListDescriptor newItem in notifyCollectionChangedEventArgs.NewItems)
						WatchLists.Add(newItem);
					break;

				case NotifyCollectionChangedAction.Remove:
					foreach (WatchListDescriptor oldItem in notifyCollectionChangedEventArgs.OldItems)
						WatchLists.Remove(oldItem);
					break;
			}
		}


	    public ObservableCollection<WatchListDescriptor> WatchLists
	    {
	        get { return _watchlists; }
	        set
	        {
	            _watchlists = value;
	            OnPropertyChanged("WatchLists");
	        }
	    }

        public string ActiveProjectName
		{
			get
			{
				if (ProjectService.ActiveProject != null)
					return string.Format("{0} {1}", ResourceService.GetString("WatchListEditorRunOn"), ProjectService.ActiveProject.Name);
				return "";
			}
		}

		public ICommand RunCommand
		{
			get { return _runWatchListCommand; }
		}

		public ObservableCollection<WatchListDescriptor> GetWatchLists()
		{
			return WatchLists;
		}

		private void RunWatchLists()
		{
            ProjectState project = ProjectService.ActiveProject;
			if (project == null)
				return;

			// Every descriptor is applied, so unchecking one deactivates it rather than just
			// leaving it out.
			foreach (WatchListDescriptor watchList in WatchLists)
			{
				if (watchList.IsChecked)
					WatchListSearchService.ActivateWatchListData(watchList.Id, project, true);
				else
					WatchListSearchService.DeactivateWatchListData(watchList.Id, project, true);
			}
		}
		
		#endregion // Watch Lists

		#region Utilities

        private void OnPropertyChanged(string prop)
        {
            // Copying to a local is not done, so the null check and the call read the event
            // separately.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
		{
			UIElement parent = element;
			// Starts at the element itself, so it can return the element when it is already a T;
			// returns null at the root.
			while (parent != null)
			{
				T correctlyTyped = parent as T;
				if (correctlyTyped != null)
				{
					return correctlyTyped;
				}
				parent = VisualTreeHelper.GetParent(parent) as UIElement;
			}
			return null;
		}

		private void run_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button == null)
				return;

			foreach (var watchList in WatchLists)
				watchList.IsChecked = ProjectService.ActiveProject != null && ProjectService.ActiveProject.ActiveWatchLists.Any(w=>w.WatchListId == watchList.Id);

	        // Anchors the menu to this button before toggling it, so a second click closes an open
	        // menu.
	        button.ContextMenu.PlacementTarget = button;
	        button.ContextMenu.IsOpen = !button.ContextMenu.IsOpen;
		}


        #endregion // Utilities
    }
}
