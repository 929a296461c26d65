/*
 * Backs an introduction dialog by filling a list of bullet texts from resources, exposing fixed
 * link strings and a formatted count text, and wiring commands to open links, open a help manual
 * and close. Every link command goes through OpenLink, which hands the string to Process.Start and
 * only logs failures. Closing writes the startup checkbox back to the views configuration, saving
 * only when it changed, and then sets DialogResult to false.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using WPFComponents.Commands;
using WPFComponents.Commands.Triggers;
using WPFComponents.ConfigurationSettings.ViewModels;
using Common.Resources;
using Services.Logger;


namespace WPFComponents.ViewModels
{
    public class CloudAnalyzerIntroductionViewModel : BaseViewModel
    {
        //consts
        private const string YoutubeLink = "http://youtu.be/821MK_MAuBs";
        private const string Saleslink = "http://www.vendor.example/forensic-sales-inquiry";
        private const string TranslationLink = "https://www.youtube.com/watch?v=wirJ8cR1Y9o&feature=youtu.be ";
        /// <summary>
        /// Passed as the single format argument of the translation description resource in
        /// CountRecieveFromTotal and used nowhere else.
        /// </summary>
        private const string Recievelanguages = "5";
        private ObservableCollection<string> _bulletDescriptions;
        private bool _showOnStartup;
        private bool? _dialogResult;

        //ctors
        public CloudAnalyzerIntroductionViewModel()
        {
            InitializeCommands();
            // The checkbox starts from the stored configuration value, and CloseCommandExecute
            // compares against that same setting to decide whether anything must be saved.
            ShowOnStartup = ConfigurationHelper.ViewsConfiguration.ShowCloudPromotion;
            _bulletDescriptions = new ObservableCollection<string>();
            // The loop runs i = 1 to 4, so the keys read are
            // CloudAnalyzerIntroductionDescriptionBullet1 through
            // CloudAnalyzerIntroductionDescriptionBullet4, added in that order.
            for (int i = 1; i < 5; i++)
            {
                string resourceKeyName = string.Format("CloudAnalyzerIntroductionDescriptionBullet{0}", i);
                BulletDescriptions.Add(ResourceService.GetString(resourceKeyName));
            }
        }

        //properties
        //Description
        public ObservableCollection<string> BulletDescriptions
        {
            get { return _bulletDescriptions; }
            set
            {
                if (this._bulletDescriptions != value)
                {
                    this._bulletDescriptions = value;
                    this.OnPropertyChanged("BulletDescriptions");
                }
            }
        }
        //links
        public string YouTubeLink
        {
            get { return YoutubeLink; }
        }
        public string SalesLink
        {
            get { return Saleslink; }
        }
        public string TranslationTutorialLink
        {
            get { return TranslationLink; }
        }
        //checkbox     
        public bool ShowOnStartup
        {
            get { return _showOnStartup; }
            set
            {
                if (_showOnStartup != value)
                {
                    _showOnStartup = value;
                    this.OnPropertyChanged("ShowOnStartup");
                }
            }
        }
        //closure
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    this.OnPropertyChanged("DialogResult");
                }
            }
        }
        /// <summary>
        /// The resource is formatted with Recievelanguages on every read, and no change
        /// notification is ever raised for this property.
        /// </summary>
        public string CountRecieveFromTotal
        {
            get { return ResourceService.GetString("CloudAnalyzerIntroductionTranslationDescription2", Recievelanguages); }
        }

        //Commands
        public ICommand CloseCommand { get; private set; }
        public ICommand WatchOnYouTubeCommand { get; private set; }
        public ICommand ShowSalesCommand { get; private set; }
        public ICommand WatchTranslationTutorialCommand { get; private set; }
        public ICommand OpenPdfDocumentCommand { get; private set; }

        /// <summary>
        /// Link and close commands wrap private handlers in DelegateCommand, while the PDF command
        /// wraps a HelpCommandTrigger for the translation manual in a TriggerCommand.
        /// </summary>
        private void InitializeCommands()
        {
            CloseCommand = new DelegateCommand(CloseCommandExecute);
            WatchOnYouTubeCommand = new DelegateCommand(WatchOnYouTubeCommandExecute);
            ShowSalesCommand = new DelegateCommand(ShowSalesCommandExecute);
            WatchTranslationTutorialCommand = new DelegateCommand(WatchTranslationTutorialCommandExecute);
            HelpCommandTrigger helpCommandTrigger = new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.Translation);
            this.OpenPdfDocumentCommand = new TriggerCommand(helpCommandTrigger);
        }

        /// <summary>
        /// Process.Start receives the link string itself, and any exception it throws is caught and
        /// logged at debug level, so a failure to open leaves the dialog as it is.
        /// </summary>
        private void OpenLink(string link)
        {
            try
            {
                Process.Start(link);
            }
            catch (Exception ex)
            {
                ServiceLog.Debug("Failed to open link: {0}", ex);
            }
        }

        private void WatchTranslationTutorialCommandExecute(object obj)
        {
            OpenLink(TranslationLink);
        }

        private void ShowSalesCommandExecute(object obj)
        {
            OpenLink(Saleslink);
        }

        private void WatchOnYouTubeCommandExecute(object obj)
        {
            OpenLink(YoutubeLink);
        }

        /// <summary>
        /// Settings are written and saved only when the checkbox differs from the stored value, but
        /// DialogResult is set to false on every close.
        /// </summary>
        private void CloseCommandExecute(object obj)
        {
            if (ConfigurationHelper.ViewsConfiguration.ShowCloudPromotion != ShowOnStartup)
            {
                ConfigurationHelper.ViewsConfiguration.ShowCloudPromotion = ShowOnStartup;
                ConfigurationHelper.ViewsConfiguration.Save();
            }
            DialogResult = false;
        }
    }
}
