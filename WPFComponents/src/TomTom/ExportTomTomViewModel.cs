/*
 * Holds the export file path the user picks and exposes it to a WPF view through commands and
 * change notification. Either browse command can set FilePath. The folder browser starts in the
 * project file's folder and builds a file name from the project name, while the file dialog takes
 * any chosen .xml path as is. Each assignment to FilePath raises PropertyChanged so bound controls
 * update. The export command's can-execute check passes only while the path is non-empty.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using WPFComponents.Utils.MVVM;
using Common.Resources;
using Zalvetor.Common.UI.WPF.Dialogs;
using Data;

namespace WPFComponents.TomTom
{
    /// <summary>
    /// A class which wraps all needed data required to perform an export to xml
    /// </summary>
    public class ExportTomTomViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until a browse dialog succeeds, so export stays disabled until then.
        /// </summary>
        private string _filePath;
        private ICommand _browseFileCommand;
        private ICommand _browseFolderCommand;
        private ICommand _exportCommand;

        #region Private Members
        /// <summary>
        /// Read on each folder browse for the starting directory and the default file name.
        /// </summary>
        private ProjectState _projectState;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the path to the file to be exported
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; InvokePropertyChanged("FilePath"); }
        }

        public ICommand BrowseFileCommand
        {
            // Created on first read and then cached, so the view always gets the same command
            // instance.
            get { return _browseFileCommand ?? (_browseFileCommand = new ActionCommand(ExecuteBrowseFileCommand)); }
        }

        public ICommand BrowseFolderCommand
        {
            get { return _browseFolderCommand ?? (_browseFolderCommand = new ActionCommand(ExecuteBrowseFolderCommand)); }
        }

        public ICommand ExportCommand
        {
            get { return _exportCommand ?? (_exportCommand = new ActionCommand(() => { }, CanExecuteExportCommand)); }
        }

        public ExportTomTomViewModel(ProjectState projectState)
        {
            _projectState = projectState;
        }

        private bool CanExecuteExportCommand()
        {
            return !string.IsNullOrEmpty(_filePath);
        }

        private void ExecuteBrowseFolderCommand()
        {
            // Opens the dialog in the folder that holds the current project file.
            string directory = Path.GetDirectoryName(_projectState.FilePath);

            var dialog = new WpfFolderBrowserDialog();

            dialog.SelectedPath = directory;
            dialog.ShowNewFolderButton = true;
            dialog.Description = ResourceService.GetString("WPFComponentsReportsReportWindowFolderSelection");

            bool? result = dialog.ShowDialog();

            // Only a confirmed dialog changes the path; cancel or a null result leaves FilePath as
            // it was.
            if (result.HasValue && result.Value)
            {
                // An unnamed project falls back to a localized default name; a project named Route
                // and folder C:\Data give C:\Data\Route plus the fixed export suffix.
                string projectName = string.IsNullOrEmpty(_projectState.Name) ? ResourceService.GetString("NotesUntitled") : _projectState.Name;

                FilePath = Path.Combine(dialog.SelectedPath, projectName + ".TomTomExport.xml");
            }
        }

        private void ExecuteBrowseFileCommand()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.DefaultExt = ".xml";
            dlg.Filter = "XML document (.xml)|*.xml";

            // GetValueOrDefault treats a null result as a cancel.
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                FilePath = dlg.FileName;
            }
        }

        public void InvokePropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps a handler removed between the check and the call
            // from causing a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
