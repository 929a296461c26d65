/*
 * Lets the user pick a parent folder, a report sub-directory name and a file name, all exposed as
 * bindable properties with Ok, Cancel and Browse commands. FilePath holds the parent folder, and
 * SelectedPath joins it with ReportDirectoryName. Ok copies SelectedPath into Result and Cancel
 * sets it to empty. Setters raise change notifications for the properties that depend on them, so
 * FileName and its default are re-read. The constructor creates the commands before loading the
 * XAML.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Zalvetor.Common.UI.WPF.Dialogs;
using Common.Resources;
using Logic.Services.FileSave;
using Services.Helpers;
using Services.Logger;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ReportDialogBox
{
    /// <summary>
    /// Interaction logic for ReportPathDialog.xaml
    /// </summary>
    public partial class ReportPathDialog : INotifyPropertyChanged
    {
        #region Fields
        string _fileName;
        string _reportDirectoryName;
        string _filePath = string.Empty;
        int _entitiesCount;
        string _entityName;
        readonly bool _browseFoldersOnly;
        string _defaultFileName;
        bool _showIncludeTranslations;

        #endregion

        /// <summary>
        /// Ok stays disabled until the directory name is non-blank. The browse loop below shortens
        /// FilePath before seeding the folder dialog.
        /// </summary>
        private void InitializeCommands()
        {
            OkButtonCommand = new ActionCommand(() =>
            {
                Result = SelectedPath;
                Close();
            }, CanExecuteOkButtonCommand);
            CancelButtonCommand = new ActionCommand(() =>
            {
                Result = string.Empty;
                Close();
            });
            BrowseFolderCommand = new ActionCommand(() =>
            {
                try
                {
                    var dialog = new WpfFolderBrowserDialog
                    {
                        Description = ResourceService.GetString("WPFComponentsReportsReportWindowFolderSelection")
                    };

                    // While the combined path exceeds 256 characters, FilePath is cut by two
                    // trailing segments per pass. For example, "C:\a\b\c" splits into four parts,
                    // and joining the first 4-2=2 gives "C:\a". The separator is '/' only if
                    // SelectedPath contains one.
                    while (!string.IsNullOrEmpty(FilePath) && SelectedPath.Length > 256)
                    {
                        var sign = '\\';
                        if (SelectedPath.Contains("/"))
                        {
                            sign = '/';
                        }
                        var paths = FilePath.Split(new[] { sign }).ToArray();
                        FilePath = string.Join(sign.ToString(), paths, 0, paths.Count() - 2);
                    }

                    dialog.SelectedPath = FilePath ?? string.Empty;
                    var result = dialog.ShowDialog();
                    // A cancelled dialog or an empty selection leaves FilePath unchanged.
                    if (result.HasValue && result.Value && !string.IsNullOrEmpty(dialog.SelectedPath))
                    {
                        FilePath = dialog.SelectedPath;
                    }
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                }
            });
        }

        private bool CanExecuteOkButtonCommand()
        {
            return !string.IsNullOrWhiteSpace(ReportDirectoryName);
        }

        public ActionCommand OkButtonCommand { get; set; }
        public ActionCommand CancelButtonCommand { get; set; }
        public ActionCommand BrowseFolderCommand { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReportPathDialog(bool browseFoldersOnly = false, string projectName = null)
        {
            _browseFoldersOnly = browseFoldersOnly;
            ProjectName = projectName;
            // The default sub-directory name is computed once, so its timestamp is the time the
            // dialog was built.
            _reportDirectoryName = DefaultReportFolderName;
            _showIncludeTranslations = true;
            InitializeCommands();
            InitializeComponent();
        }

        public bool BrowseFoldersOnly
        {
            get { return _browseFoldersOnly; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
                OnPropertyChanged("ReportDirectoryName");
                OnPropertyChanged("FileName");
            }
        }

        public string SelectedPath
        {
            get
            {
                // Empty until a parent folder is chosen, so Ok without a folder yields an empty
                // Result.
                return !string.IsNullOrEmpty(FilePath) ? Path.Combine(FilePath, ReportDirectoryName) : "";
            }
        }
        public bool IncludeTranslations { get; set; }

        public bool ShowIncludeTranslations
        {
            get { return _showIncludeTranslations; }
            set
            {
                _showIncludeTranslations = value;
                OnPropertyChanged("ShowIncludeTranslations");
            }
        }

        /// <summary>
        /// This file extnsion will be used to calculate the Default FileName
        /// </summary>
        public string FileExtension { get; set; }

        public string DefaultFileName
        {
            get
            {
                // Without a folder, the plain resource name is returned. Otherwise FileSaveService
                // picks a non-clashing name inside SelectedPath, and its extension is removed.
                _defaultFileName = ResourceService.GetString("GlobalReport") + FileExtension;

                if (string.IsNullOrEmpty(SelectedPath))
                {
                    return ResourceService.GetString("GlobalReport");
                }
                _defaultFileName = FileSaveService.CreateDuplicateName(SelectedPath, ResourceService.GetString("GlobalReport") + FileExtension);
                return Path.GetFileNameWithoutExtension(_defaultFileName);
            }
        }

        public string DefaultReportFolderName
        {
            get
            {
                if (string.IsNullOrEmpty(ProjectName))
                {
                    return string.Empty;
                }
                // The safe project name is cut to 8 characters and followed by a dot and the
                // current time in year-month-day.hour-minute-second form. An empty ProjectName
                // gives an empty default, which keeps Ok disabled.
                var projectName = ProjectName.Length > 8 ? PathHelper.GetSafeFileName(ProjectName).Substring(0, 8) : PathHelper.GetSafeFileName(ProjectName);
                return string.Format("{0}.{1}", projectName, DateTime.Now.ToString("yyyy'-'MM'-'dd.HH-mm-ss"));
            }
        }

        public string FileName
        {
            get
            {
                // A stored name that is null, empty or only spaces falls back to DefaultFileName.
                // Otherwise the stored name is returned with its spaces kept.
                var noSpacesName = string.IsNullOrEmpty(_fileName) ? _fileName : _fileName.Replace(" ", "");
                return !string.IsNullOrEmpty(noSpacesName) ? _fileName : DefaultFileName;
            }
            set
            {
                if (_fileName != value)
                {
                    // Invalid characters are stripped before storing, but the change check
                    // compares the raw value with the cleaned one.
                    _fileName = MakeValidFileName(value);
                    OnPropertyChanged("FileName");
                }
            }
        }

        public string ReportDirectoryName
        {
            get { return _reportDirectoryName; }
            set
            {
                if (_reportDirectoryName != value)
                {
                    // Directory names lose invalid characters and all spaces. FileName is notified
                    // because its default depends on SelectedPath.
                    _reportDirectoryName = MakeValidFileName(value).Replace(" ", "");
                    OnPropertyChanged("ReportDirectoryName");
                    OnPropertyChanged("FileName");

                    try
                    {
                        if (string.IsNullOrEmpty(_reportDirectoryName))
                        {
                            throw new ArgumentException("You must enter sub directory");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public string Result { get; set; }

        public string EntityName
        {
            get
            {
                return _entityName;
            }
            set
            {
                if (value != _entityName)
                {
                    _entityName = value;
                    OnPropertyChanged("EntityName");
                    OnPropertyChanged("FileName");
                }
            }
        }

        public int EntitiesCount
        {
            get
            {
                return _entitiesCount;
            }
            set
            {
                if (value != _entitiesCount)
                {
                    _entitiesCount = value;
                    OnPropertyChanged("EntitiesCount");
                    OnPropertyChanged("FileName");
                }
            }
        }

        public string ProjectName { get; set; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public void OnPropertyChanged(string propName)
        {
            // Raised only when a handler is attached.
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propName)); }
        }

        static string MakeValidFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            // Escapes the platform's invalid file-name characters into a regex character class and
            // removes every run of them. For example, "a:b?c" becomes "abc". Null or empty input
            // is returned unchanged.
            var invalidFileNameChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            var invalidReStr = string.Format(@"[{0}]+", invalidFileNameChars);
            return Regex.Replace(name, invalidReStr, "");
        }
    }
}
