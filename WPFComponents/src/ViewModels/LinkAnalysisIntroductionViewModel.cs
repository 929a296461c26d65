/*
 * Backs an introduction dialog for the LKA application. The constructor loads localized texts,
 * reads the show-on-startup setting and looks up the installation through the InstallPath and
 * ProcName registry values, which set the executable and demo project paths and IsLKAInstalled.
 * Commands open the video and download links, start the application with its demo project, or
 * close. Starting the demo and closing both go through Close, which saves the startup setting if
 * it changed and sets DialogResult to false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Zalvetor.Common.Services.Common;
using Common.Resources;
using WPFComponents.ConfigurationSettings.ViewModels;
using WPFComponents.Commands;
using Zalvetor.Logger;
using Microsoft.Win32;
using Zalvetor.Common.Services.Types;
using Services.Logger;
using Services.Configuration;

namespace WPFComponents.ViewModels
{
    public class LinkAnalysisIntroductionViewModel : BaseViewModel
    {
        /// <summary>
        /// External links opened by the video and download commands.
        /// </summary>
        public const string YouTubeLink = "http://youtu.be/z25K_ytid3A?rel=0";
        public const string DownloadLink = "http://downloads.example/Forensic/Link%20Analysis/Link_Analysis.zip";
        /// <summary>
        /// Demo project path, relative to the installation folder read from the registry.
        /// </summary>
        public const string DemoProject = @"Demo\DemoProject.lap";

        private string _title;
        private bool? _dialogResult;
        private string _descriptionTitle;
        private string _description;
        private bool _showOnStartupIsChecked;
        private bool _isLKAInstalled;
        /// <summary>
        /// Both paths are set only when the registry key has a non-empty InstallPath and ProcName;
        /// otherwise they stay null.
        /// </summary>
        private readonly string _linkAnalisysFile;
        private readonly string _linkAnalisysDemoProjectFile;

        public LinkAnalysisIntroductionViewModel()
        {
            this.Title = ResourceService.GetString("TryUFEDLinkAnalysis_T");
            this.DescriptionTitle = ResourceService.GetString("QuicklyIdentifyConnectionsBetweenMobileDevices");
            this.Description = ResourceService.GetString("LKAIntroduction_D");
            this.CloseCommand = new DelegateCommand(CloseCommandExecute);
            this.WatchOnYouTubeCommand = new DelegateCommand(WatchOnYouTubeCommandExecute);
            this.DownloadLKACommand = new DelegateCommand(DownloadLKACommandExecute);
            this.StartLKADemoCommand = new DelegateCommand(StartLKADemoCommandExecute, StartLKADemoCommandCanExecute);

            // The checkbox starts from the saved setting; Close writes it back only if the user
            // changed it.
            this.ShowOnStartupIsChecked = ConfigurationHelper.ViewsConfiguration.ShowLKAIntroduction;

            try
            {
                // A missing key ends the constructor early, leaving IsLKAInstalled false and both
                // paths null.
                using (var key = RegistryService.GetZalvetorProducKey(RegistryKeys.LKA, false))
                {
                    if (key == null) return;
                    var installPath = key.GetValue("InstallPath") as string;
                    var procName = key.GetValue("ProcName") as string;
                    // An empty InstallPath or a blank ProcName is logged and leaves the
                    // application marked as not installed.
                    if (string.IsNullOrEmpty(installPath))
                    {
                        LoggerService.WriteError("Failed to find LKA installtion path: InstallPath is empty");
                    }
                    else if (string.IsNullOrWhiteSpace(procName))
                    {
                        LoggerService.WriteError("Failed to find LKA installtion path: ProcName is empty");
                    }
                    else
                    {
                        _linkAnalisysFile = Path.Combine(installPath, procName);
                        _linkAnalisysDemoProjectFile = Path.Combine(installPath, DemoProject);
                        // Only the executable's existence decides IsLKAInstalled; the demo project
                        // file is not checked.
                        this.IsLKAInstalled = File.Exists(_linkAnalisysFile);
                        if (!this.IsLKAInstalled)
                        {
                            LoggerService.WriteError("The LKA application file is missing: {0}", _linkAnalisysFile);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception while reading the registry is logged and marks the application as
                // not installed.
                LoggerService.WriteError("Failed to read registry: {0}", ex);
                this.IsLKAInstalled = false;
            }
        }


        public ICommand CloseCommand { get; private set; }

        public ICommand WatchOnYouTubeCommand { get; private set; }

        public ICommand DownloadLKACommand { get; private set; }

        public ICommand StartLKADemoCommand { get; private set; }

        /// <summary>
        /// Null until Close sets it to false; changing it raises a notification the view can react
        /// to.
        /// </summary>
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

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string DescriptionTitle
        {
            get { return _descriptionTitle; }
            set
            {
                if (_descriptionTitle != value)
                {
                    _descriptionTitle = value;
                    OnPropertyChanged("DescriptionTitle");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public bool ShowOnStartupIsChecked
        {
            get { return _showOnStartupIsChecked; }
            set
            {
                if (_showOnStartupIsChecked != value)
                {
                    _showOnStartupIsChecked = value;
                    OnPropertyChanged("ShowOnStartupIsChecked");
                }
            }
        }

        public bool IsLKAInstalled
        {
            get { return _isLKAInstalled; }
            set
            {
                if (_isLKAInstalled != value)
                {
                    _isLKAInstalled = value;
                    OnPropertyChanged("IsLKAInstalled");
                }
            }
        }

        /// <summary>
        /// Requires the path as well as the flag, because IsLKAInstalled has a public setter and
        /// could be true without a path having been read.
        /// </summary>
        private bool StartLKADemoCommandCanExecute(object obj)
        {
            return this.IsLKAInstalled && !string.IsNullOrWhiteSpace(_linkAnalisysFile);
        }

        private void StartLKADemoCommandExecute(object obj)
        {
            try
            {
                // Both paths are wrapped in quotes so paths containing spaces stay whole; the demo
                // project path is passed as the single argument.
                var appFullName = string.Format("\"{0}\"", _linkAnalisysFile);
                var demoProjectFullName = string.Format("\"{0}\"", _linkAnalisysDemoProjectFile);
                ServiceLog.Debug(string.Format("Start LKA demo: \"{0}\" \"{1}\"", _linkAnalisysFile, _linkAnalisysDemoProjectFile));
                Process.Start(new ProcessStartInfo(appFullName, demoProjectFullName));
            }
            catch (Exception ex)
            {
                ServiceLog.Debug("Failed to open LKA demo. {0}", ex);
            }
            // Close runs whether or not the start succeeded; failures are only logged at debug
            // level.
            Close();
        }

        private void DownloadLKACommandExecute(object obj)
        {
            try
            {
                // A failure to open the link is logged at debug level only, and the dialog is not
                // closed.
                Process.Start(DownloadLink);
            }
            catch (Exception ex)
            {
                ServiceLog.Debug("Failed to open download link: {0}", ex);
            }
        }

        private void WatchOnYouTubeCommandExecute(object obj)
        {
            try
            {
                Process.Start(YouTubeLink);
            }
            catch (Exception ex)
            {
                ServiceLog.Debug("Failed to open link: {0}", ex);
            }
        }

        private void CloseCommandExecute(object obj)
        {
            Close();
        }

        private void Close()
        {
            // The setting is saved only when it differs from the stored value, which avoids a
            // write on every close.
            if (ConfigurationHelper.ViewsConfiguration.ShowLKAIntroduction != this.ShowOnStartupIsChecked)
            {
                ConfigurationHelper.ViewsConfiguration.ShowLKAIntroduction = this.ShowOnStartupIsChecked;
                ConfigurationHelper.ViewsConfiguration.Save();
            }
            // False is set on every close path, including after starting the demo.
            DialogResult = false;
        }
    }
}
