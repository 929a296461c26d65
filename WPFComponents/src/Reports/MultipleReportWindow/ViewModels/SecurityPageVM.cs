/*
 * Collects an optional password to apply to Word, Excel and PDF report outputs. Unchecking the
 * last format clears both password fields, and clearing the password clears the confirmation, so
 * no stale secret stays once nothing is selected. Applyable, ConfirmEnable and IsConfirmed have no
 * fields of their own, so each setter raises notifications for the computed properties that depend
 * on it. The page is valid when the password is empty or equals its confirmation.
 */
using Common.Resources;

namespace WPFComponents.Reports.MultipleReportWindow.ViewModels
{
    public class SecurityPageVM : MultipleReportWizardPageVM
    {

        private string _password;
        private string _confirmation;
        private bool _applyToWord;
        private bool _applyToExcel;
        private bool _applyToPdf;

        public bool ApplyToWord 
        { 
            get {return _applyToWord;} 
            set 
            {
                if (value == _applyToWord)
                    return;
                _applyToWord = value;
                // Checked after the change: with only Word selected, unchecking it makes Applyable
                // false and clears Password, whose setter also clears the confirmation; the next
                // assignment then matches and does nothing.
                if (!Applyable)
                {
                    Password = "";
                    ConfirmationPassword = "";
                }
                OnPropertyChanged("ApplyToWord");
                OnPropertyChanged("Applyable");
                OnPropertyChanged("ConfirmEnable");
            }
        }

        public bool ApplyToExcel 
        { 
            get {return _applyToExcel;} 
            set 
            {
                if (value == _applyToExcel)
                    return;
                _applyToExcel = value;
                if (!Applyable)
                {
                    Password = "";
                    ConfirmationPassword = "";
                }
                OnPropertyChanged("ApplyToExcel");
                OnPropertyChanged("Applyable");
                OnPropertyChanged("ConfirmEnable");
            }
        }

        public bool ApplyToPdf 
        {
            get { return _applyToPdf; } 
            set 
            {
                if (value == _applyToPdf)
                    return;
                _applyToPdf = value;
                if (!Applyable)
                {
                    Password = "";
                    ConfirmationPassword = "";
                }
                OnPropertyChanged("ApplyToPdf");
                OnPropertyChanged("Applyable");
                OnPropertyChanged("ConfirmEnable");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (_password == value)
                    return;
                _password = value;
                // An emptied password also empties the confirmation, keeping IsConfirmed true.
                if (string.IsNullOrEmpty(_password))
                    ConfirmationPassword = string.Empty;
                OnPropertyChanged("Password");
                OnPropertyChanged("IsConfirmed");
                OnPropertyChanged("ConfirmEnable");
                // Raised explicitly because the nested setter returns without notifying when the
                // confirmation was already empty.
                OnPropertyChanged("ConfirmationPassword");
                OnPropertyChanged("IsValid");
            }
        }

        public string ConfirmationPassword
        {
            get { return _confirmation; }
            set
            {
                if (_confirmation == value)
                    return;
                _confirmation = value;
                OnPropertyChanged("ConfirmationPassword");
                OnPropertyChanged("IsConfirmed");
                OnPropertyChanged("IsValid");
            }
        }

        public bool IsConfirmed
        {
            // An empty password counts as confirmed; "abc" with confirmation "abc" is confirmed,
            // while "abc" with a null confirmation is not.
            get { return string.IsNullOrEmpty(_password) || (!string.IsNullOrEmpty(_password) && (_password == _confirmation)); }
        }

        public bool ConfirmEnable
        {
            // The confirmation field is enabled only with at least one format checked and a
            // non-empty password.
            get { return Applyable && !string.IsNullOrEmpty(_password); }
        }

        public bool Applyable
        {
            get { return ApplyToExcel || ApplyToPdf || ApplyToWord; }
        }

        public override string PageName
        {
            get { return ResourceService.GetString("ReportConfiguratorSecurity"); }
        }

        public override bool IsValid
        {
            // Does not require any format to be checked; only the password match decides.
            get { return IsConfirmed; }
        }
    }
}
