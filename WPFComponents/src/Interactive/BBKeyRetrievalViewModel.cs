using WPFComponents.Utils.MVVM;

namespace WPFComponents.Interactive
{
    /// <summary>
    /// The backup key the user types in the key retrieval window.
    /// </summary>
    public class BBKeyRetrievalViewModel : BaseViewModel
    {
        private string _backupKey = string.Empty;

        public string BackupKey
        {
            get { return _backupKey; }
            set
            {
                if (_backupKey == value) return;
                _backupKey = value;
                OnPropertyChanged("BackupKey");
            }
        }
    }
}
