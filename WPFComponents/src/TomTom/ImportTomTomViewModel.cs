/*
 * Backs a dialog for choosing an XML file. BrowseFileCommand shows an open-file dialog and stores
 * the confirmed path in FilePath, which raises PropertyChanged, and ImportCommand can execute only
 * while that path is non-empty. Both commands are created on first access and reused after that.
 */
using System.ComponentModel;
using System.Windows.Input;
using WPFComponents.Utils.MVVM;
using Microsoft.Win32;

namespace WPFComponents.TomTom
{
    public class ImportTomTomViewModel : INotifyPropertyChanged
    {
        private string _filePath;
        private ICommand _browseFileCommand;
        private ICommand _importCommand;

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                InvokePropertyChanged("FilePath");
            }
        }

        public ICommand BrowseFileCommand
        {
            get
            {
                return _browseFileCommand ??
                       (_browseFileCommand = new ActionCommand(ExecuteBrowseFileCommand));
            }
        }

        public ICommand ImportCommand
        {
            get
            {
                return _importCommand ??
                       (_importCommand = new ActionCommand(() => { }, CanExecuteImportCommand));
            }
        }

        /// <summary>
        /// True for any non-null, non-empty path; a path of only spaces still counts, and the
        /// file's existence is not checked.
        /// </summary>
        private bool CanExecuteImportCommand()
        {
            return !string.IsNullOrEmpty(_filePath);
        }

        private void ExecuteBrowseFileCommand()
        {
            // Configure open file dialog box
            var dlg = new OpenFileDialog();
            dlg.DefaultExt = ".xml";
            dlg.Filter = "XML document (.xml)|*.xml";

            // Show open file dialog box
            bool? result = dlg.ShowDialog();
            // ShowDialog gives false or null when nothing is confirmed, and GetValueOrDefault
            // treats both as false, so FilePath changes only on confirmation.
            if(result.GetValueOrDefault())
                FilePath = dlg.FileName;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check skips raising the event when nothing is subscribed.
        /// </summary>
        public void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
