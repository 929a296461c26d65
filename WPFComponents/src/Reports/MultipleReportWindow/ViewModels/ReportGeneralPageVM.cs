using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Common.Resources;
using Services.DialogSavePath;
using WPFComponents.Reports.MultipleReportWindow.Data;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.Reports.MultipleReportWindow.ViewModels
{
    /// <summary>
    /// First wizard page: which projects and report formats, the folder and the report name. The
    /// reports are written to FolderPath\ReportName, which must not exist yet, each format in its
    /// own sub-folder.
    /// </summary>
    public class ReportGeneralPageVM : MultipleReportWizardPageVM
    {
        private string _folderPath;
        private string _reportName;
        private ICommand _browseCommand;

        public ReportGeneralPageVM(IEnumerable<ProjectStateInfo> projects, IEnumerable<ReportTypeInfo> reportTypes, string folderPath, string reportName)
        {
            Projects = new ObservableCollection<ProjectStateInfo>(projects);
            ReportTypes = new ObservableCollection<ReportTypeInfo>(reportTypes);
            _folderPath = folderPath;
            _reportName = reportName;
            foreach (var project in Projects)
            {
                project.PropertyChanged += OnSelectionChanged;
            }
            foreach (var reportType in ReportTypes)
            {
                reportType.PropertyChanged += OnSelectionChanged;
            }
        }

        public ObservableCollection<ProjectStateInfo> Projects { get; private set; }

        public ObservableCollection<ReportTypeInfo> ReportTypes { get; private set; }

        public string FolderPath
        {
            get { return _folderPath; }
            set
            {
                if (_folderPath == value)
                    return;
                _folderPath = value;
                OnPropertyChanged("FolderPath");
                OnValidationChanged();
            }
        }

        public string ReportName
        {
            get { return _reportName; }
            set
            {
                if (_reportName == value)
                    return;
                _reportName = value;
                OnPropertyChanged("ReportName");
                OnValidationChanged();
            }
        }

        /// <summary>
        /// The folder the run writes to; null while folder or name is missing or not a path.
        /// </summary>
        public string TargetPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_folderPath) || string.IsNullOrWhiteSpace(_reportName))
                    return null;
                try
                {
                    return Path.Combine(_folderPath.Trim(), _reportName.Trim());
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Why the page cannot be used yet, or null when it can.
        /// </summary>
        public string ValidationMessage
        {
            get
            {
                if (!Projects.Any(p => p.Active))
                    return ResourceService.GetString("MultipleReportProject");
                if (!ReportTypes.Any(r => r.Active))
                    return ResourceService.GetString("MultipleReportFormat");
                if (string.IsNullOrWhiteSpace(_folderPath))
                    return ResourceService.GetString("WPFComponentsReportsReportWindowFolderPath");
                if (string.IsNullOrWhiteSpace(_reportName) || _reportName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    return ResourceService.GetString("WPFComponentsReportsReportWindowFileName");
                var target = TargetPath;
                if (target == null || _folderPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Path.IsPathRooted(target))
                    return ResourceService.GetString("WPFComponentsReportsReportWindowFolderPath");
                if (Directory.Exists(target) || File.Exists(target))
                    return ResourceService.GetString("MultipleReportFolderExists", target);
                return null;
            }
        }

        public override bool IsValid
        {
            get { return ValidationMessage == null; }
        }

        public override bool IsStartPage
        {
            get { return true; }
        }

        public override string PageName
        {
            get { return ResourceService.GetString("WPFComponentsReportsReportWindowReportSettings"); }
        }

        /// <summary>
        /// Picks the folder, starting from the one typed (or the one used last time); the choice
        /// is remembered for the next report.
        /// </summary>
        public ICommand BrowseCommand
        {
            get { return _browseCommand ?? (_browseCommand = new ActionCommand(Browse)); }
        }

        private void Browse()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { ShowNewFolderButton = true })
            {
                dialog.Description = ResourceService.GetString("WPFComponentsReportsReportWindowFolderSelection");
                var start = Directory.Exists(_folderPath ?? string.Empty)
                    ? _folderPath
                    : DialogSavePathService.GetSavedPath(typeof(MultipleReportWizardVM), typeof(System.Windows.Forms.FolderBrowserDialog));
                if (!string.IsNullOrEmpty(start))
                    dialog.SelectedPath = start;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FolderPath = dialog.SelectedPath;
                    DialogSavePathService.SavePath(dialog.SelectedPath, typeof(MultipleReportWizardVM), typeof(System.Windows.Forms.FolderBrowserDialog));
                }
            }
        }

        private void OnSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
                OnValidationChanged();
        }

        private void OnValidationChanged()
        {
            OnPropertyChanged("TargetPath");
            OnPropertyChanged("ValidationMessage");
            OnPropertyChanged("IsValid");
        }

        public override void Dispose()
        {
            foreach (var project in Projects)
            {
                project.PropertyChanged -= OnSelectionChanged;
            }
            foreach (var reportType in ReportTypes)
            {
                reportType.PropertyChanged -= OnSelectionChanged;
            }
        }
    }
}
