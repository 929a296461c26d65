/*
 * View model for a dialog that lists every non-null project as an extraction, with the active
 * project preselected, and lets the user confirm or cancel. The constructor builds the list, works
 * out whether the data-files section shows, then subscribes to each extraction's PropertyChanged
 * so that section is recomputed on any change. Both commands set ToGenerate, unsubscribe and raise
 * CloseWindow, so the owner reads ToGenerate after closing to learn the choice.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Logic.Services.Project;
using WPFComponents.Utils.MVVM;
using BaseViewModel = WPFComponents.Utils.MVVM.BaseViewModel;
using WPFComponents.ViewModels;
using WPFComponents.Workspace;

namespace WPFComponents.OpenLA
{
    public class OpenLAViewModel : BaseViewModel
    {
	    private bool _withDataFiles;
		private readonly ICommand _openCommand;
		private readonly ICommand _cancelCommand;
		private bool _showDataFiles;

        public bool WithDataFiles
        {
            get { return _withDataFiles; }
            set
            {
                if (value == _withDataFiles)
                    return;

                _withDataFiles = value;
                OnPropertyChanged("WithoutDataFiles");
            }
        }

	    public bool ShowDataFilesSection
	    {
		    get { return _showDataFiles; }
		    set
		    {
			    if(value == _showDataFiles) 
					return;

			    _showDataFiles = value;
			    OnPropertyChanged("ShowDataFilesSection");
		    }
	    }

	    public ObservableCollection<ExtractionInfo> Extractions { get; private set; }

        public ICommand OpenCommand { get { return _openCommand; } }

        public ICommand CancelCommand { get { return _cancelCommand; } }

        public bool ToGenerate { get; private set; }

        public OpenLAViewModel()
        {
            _withDataFiles = false;
            ToGenerate = false;

            _openCommand = new ActionCommand(OpenCommandExecute, OpenCommandCanExecute);
            _cancelCommand = new ActionCommand(CancelCommandExecute);

            FillExtractions();
	        // Set through the field rather than the property, so no change notification is raised
	        // while the object is still being built; the section is hidden for the UFED reader and
	        // otherwise shown only if some active extraction is not a UFDR.
	        _showDataFiles = !WorkspaceManager.IsUFEDReader &&
							  Extractions.Any(ex => ex.Active && !ex.IsUfdr);

	        foreach (var extractionInfo in Extractions)
	        {
		        extractionInfo.PropertyChanged += OnSelectionChanged;
	        }
        }

	    private void OnSelectionChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
	    {
			ShowDataFilesSection = !WorkspaceManager.IsUFEDReader &&
									Extractions.Any(ex => ex.Active && !ex.IsUfdr);
		}

        private void FillExtractions()
        {
            // Requires an active project; its Guid decides which single entry starts active.
            var selectedExtraction = ProjectService.ActiveProject.Guid;
            Extractions = new ObservableCollection<ExtractionInfo>();
            foreach (var project in ProjectService.Projects)
            {
                if (project != null)
                {
                    Extractions.Add(new ExtractionInfo(project.Name, project.Guid, project.Guid == selectedExtraction));
                } 
            }
        }

		private void OnWindowClosing()
		{
            if (Extractions != null)
			{
                foreach (var extractionInfo in Extractions)
			    {
			        // Unsubscribing here stops the extractions from calling back into this view
			        // model after the dialog closes.
			        extractionInfo.PropertyChanged -= OnSelectionChanged;
			    }
            }

		    if (CloseWindow != null)
                CloseWindow(this, null);
		}

		private void CancelCommandExecute()
		{
			ToGenerate = false;
		    OnWindowClosing();
        }

		/// <summary>
		/// Open stays disabled until at least one extraction is active, and with an empty list it
		/// is always disabled.
		/// </summary>
		private bool OpenCommandCanExecute()
		{
			return Extractions.Any(e => e.Active);
		}

		private void OpenCommandExecute()
		{
			ToGenerate = true;
			OnWindowClosing();
		}

        public EventHandler CloseWindow;
    }
}
