using System.IO;
using System.Windows.Input;
using Services.Application;
using WPFComponents.Commands;

namespace WPFComponents.ViewModels
{
    /// <summary>
    /// Shows the licence agreement, read from LicenseAgreement.txt beside the program (empty when
    /// the file is not there). Close ends the dialog.
    /// </summary>
    public class LicenseAgreementViewModel : BaseViewModel
    {
        private const string LicenseAgreementFileName = "LicenseAgreement.txt";
        private bool? _dialogResult;

        public LicenseAgreementViewModel()
        {
            var path = Path.Combine(ApplicationService.RunPath, LicenseAgreementFileName);
            LicenseAgreementText = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            CloseCommand = new DelegateCommand(o => DialogResult = true);
        }

        public string LicenseAgreementText { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    OnPropertyChanged("DialogResult");
                }
            }
        }
    }
}
