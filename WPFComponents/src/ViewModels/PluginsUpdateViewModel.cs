/*
 * Drives a plugin update dialog. HandlePluginVersionUpdate builds a version-check URL from an app
 * setting and the license ID, tests that the host answers and the license is valid, parses the
 * fetched XML into PluginsVersion, and shows the window only for a version newer in Revision
 * alone. DownloadCommand saves the installer with a WebClient whose events set State, byte
 * counters and Description. HandlePluginVersionWhenFileOnDisk instead lets the user pick an
 * executable. RunCommand relies on _window and _downloadPath from those steps: it closes the
 * window, starts the installer and exits.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Zalvetor.Common.Services.Interfaces.Licensing;
using WPFComponents.Utils.MVVM;
using Zalvetor.Common.Utils.WPF.MVVM;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;

// ReSharper disable FieldAccessingStaticMemberViaDerivedType

using Common.WPF.Services.Download;
using Common.WPF.Services;
using Services.Application;
using Services.Logger;
using WPFComponents.Windows;
using Common.MapLibrary.Windows;
using WPFComponents.Workspace;
using WPFComponents.Workspace.Command;

namespace WPFComponents.ViewModels
{
    public class PluginsUpdateViewModel : BaseVM
    {
        /// <summary>
        /// Set to true only by HandlePluginVersionWhenFileOnDisk, marking that _downloadPath is a
        /// file the user picked rather than a download.
        /// </summary>
        public bool IsDownloadFileFromDisk
        {
            get { return _isDownloadFileFromDisk; }
            set
            {
                if (_isDownloadFileFromDisk != value)
                {
                    _isDownloadFileFromDisk = value;
                    OnPropertyChanged("IsDownloadFileFromDisk");
                }
            }
        }
        /// <summary>
        /// Keys into appSettings for the version-check URL, chosen by _isPhysical in
        /// CheckIfVersionUpdateShouldMeMade.
        /// </summary>
        const string PAPluginsVersionCheckUrl = "PAPluginsVersionCheckUrl";
        const string LAPluginsVersionCheckUrl = "LAPluginsVersionCheckUrl";
        private string _descriptionFormat;
        private string _description;
        private string _title;
        private long _totalBytesDownloaded;
        private long _totalBytesToDownload;
        private string _releaseNotes;
        private PluginUpdateState _state;
        private bool? _dialogResult;
        private float _progressPercentage;
        /// <summary>
        /// Target of the download and the file Run launches, set either to PluginsUpdateSetup.exe
        /// under the application data path or to the file the user picked.
        /// </summary>
        private string _downloadPath;
        /// <summary>
        /// Filled by CheckIfVersionUpdateShouldMeMade and read by Download for its DownloadLink, so
        /// the check has to run first.
        /// </summary>
        private PluginsVersion _updateVersion;
        private WebClient _webClient;
        private readonly bool _isPhysical;
        /// <summary>
        /// Assigned by CreateWindow and closed by Run, so Run depends on the dialog having been
        /// created.
        /// </summary>
        private GenericWindow _window;
        private bool _isDownloadFileFromDisk;
        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }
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
        public PluginUpdateState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged("State");
                }
            }
        }
        public float ProgressPercentage
        {
            get
            {
                return _progressPercentage;
            }
            set
            {
                if (_progressPercentage != value)
                {
                    _progressPercentage = value;
                    OnPropertyChanged("ProgressPercentage");
                }
            }
        }
        /// <summary>
        /// Raises a Description change as well, though the Description text itself is only replaced
        /// through its own setter.
        /// </summary>
        public long TotalBytesToDownLoad
        {
            get
            {
                return _totalBytesToDownload;
            }
            set
            {
                if (_totalBytesToDownload != value)
                {
                    _totalBytesToDownload = value;
                    OnPropertyChanged("TotalBytesToDownLoad");
                    OnPropertyChanged("Description");
                }
            }
        }
        public long TotalBytesDownLoaded
        {
            get
            {
                return _totalBytesDownloaded;
            }
            set
            {
                if (_totalBytesDownloaded != value)
                {
                    _totalBytesDownloaded = value;
                    OnPropertyChanged("TotalBytesDownLoaded");
                    OnPropertyChanged("Description");
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this one raises the change every time, even when the value is
        /// unchanged.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }
        public string ReleaseNotes
        {
            get
            {
                return _releaseNotes;
            }
            set
            {
                if (_releaseNotes != value)
                {
                    _releaseNotes = value;
                    OnPropertyChanged("ReleaseNotes");
                }
            }
        }
        public PluginsUpdateViewModel(bool isPhysical)
        {
            _descriptionFormat = ResourceService.GetString("PluginUpdateDescription_F1");
            Description = ResourceService.GetString("UpdatePluginsVersionText");
            Title = ResourceService.GetString("UpdatePluginsVersion_T");
            State = PluginUpdateState.Idle;

            // The download events are wired once here, so each later DownloadFileAsync call
            // reports through the same two handlers. The empty Accept-Encoding header asks the
            // server for no content coding.
            _webClient = new TimeoutManagedWebClient("", "", 300000u);
            _webClient.Headers.Add("Accept-Encoding", "");
            _webClient.DownloadProgressChanged += DownloadProgressChanged;
            _webClient.DownloadFileCompleted += DownloadCompleted;
            _isPhysical = isPhysical;
            IsDownloadFileFromDisk = false;

        }
        /// <summary>
        /// A new ActionCommand is built on every get, and cancelling is allowed only while
        /// ProgressPercentage is below 100.
        /// </summary>
        public ICommand CancelDownloadCommand
        {
            get
            {
                return new ActionCommand(() => CancelDownload(), () => ProgressPercentage < 100);
            }
        }
        /// <summary>
        /// CancelAsync makes the completion handler run with Cancelled set, which sends it to the
        /// Error branch; DialogResult is then set to true as in Close.
        /// </summary>
        private void CancelDownload()
        {
            _webClient.CancelAsync();
            DialogResult = true;
        }
        public ICommand OpenFileLocationCommand
        {
            get
            {
                return new ActionCommand(() => OpenFileLocation());
            }
        }
        /// <summary>
        /// Passes the folder that contains _downloadPath to Process.Start, which opens that folder
        /// in the shell.
        /// </summary>
        private void OpenFileLocation()
        {
            Process.Start(Path.GetDirectoryName(_downloadPath));
        }
        public ICommand RunCommand
        {
            get
            {
                return new ActionCommand(() => Run());
            }
        }
        /// <summary>
        /// The window is closed before the installer starts, and the application exit comes last.
        /// The installer gets the entry assembly's folder in quotes after -padir, so a folder D
        /// yields the arguments -padir "D".
        /// </summary>
        private void Run()
        {
            _window.Close();
            string currentDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            Process.Start(_downloadPath, string.Format("-padir \"{0}\"", currentDirectory));
            new ExitCommand().Run();
        }
        public ICommand DownloadCommand
        {
            get
            {
                return new ActionCommand(() => Download());
            }
        }
        /// <summary>
        /// Description is formatted before the first progress event, while both values are normally
        /// still zero. The source is _updateVersion.DownloadLink, which only the version check
        /// sets.
        /// </summary>
        private void Download()
        {
            Description = string.Format(_descriptionFormat, ProgressPercentage, TotalBytesToDownLoad);
            State = PluginUpdateState.Download;
            _webClient.DownloadFileAsync(new Uri(_updateVersion.DownloadLink), _downloadPath);
        }
        public ICommand CloseCommand
        {
            get
            {
                return new ActionCommand(() => Close());
            }
        }
        private void Close()
        {
            DialogResult = true;
        }
        /// <summary>
        /// Runs the version check against the application data path and opens the modal dialog only
        /// when an update qualifies.
        /// </summary>
        public void HandlePluginVersionUpdate()
        {
            if (CheckIfVersionUpdateShouldMeMade(ServiceManager.Get<ApplicationService>().ApplicationDataPath))
            {
                CreateWindow();
            }
        }
        /// <summary>
        /// ShowDialog blocks until the window closes, and the window's content is this view model
        /// itself.
        /// </summary>
        private void CreateWindow()
        {
            _window = new GenericWindow { ResizeMode = System.Windows.ResizeMode.NoResize };
            WorkspaceManager.SetMainFormAsOwner(_window);
            _window.Content = this;
            _window.ShowDialog();
        }

        /// <summary>
        /// Bypasses the check and the download: the chosen .exe becomes _downloadPath and State
        /// goes straight to Run before the dialog opens. Cancelling the file dialog does nothing.
        /// </summary>
        public void HandlePluginVersionWhenFileOnDisk()
        {
            using (var dialog = new OpenFileDialog { Filter = @"Applications (*.exe)|*.exe" })
            {
                if (dialog.ShowDialog(WorkspaceManager.MainWindowWin32) == System.Windows.Forms.DialogResult.OK)
                {
                    _downloadPath = dialog.FileName;
                    State = PluginUpdateState.Run;
                    IsDownloadFileFromDisk = true;
                    CreateWindow();
                }
            }
        }
        /// <summary>
        /// Null is rejected before any work is done, and _downloadPath is set even when the method
        /// goes on to return false.
        /// </summary>
        private bool CheckIfVersionUpdateShouldMeMade(string outPutFolder)
        {
            if (outPutFolder == null)
            {
                throw new ArgumentNullException("outPutFolder");
            }
            _downloadPath = string.Format(@"{0}\PluginsUpdateSetup.exe", outPutFolder);
            string updateUrl;
            if (_isPhysical)
            {
                updateUrl = ConfigurationManager.AppSettings[PAPluginsVersionCheckUrl];
            }
            else
            {
                updateUrl = ConfigurationManager.AppSettings[LAPluginsVersionCheckUrl];
            }

            // The license ID is appended as the ID query parameter, so a setting value U and ID 7
            // give U?ID=7.
            string url = string.Format("{0}?ID={1}", updateUrl, ServiceManager.Get<ILicenseService>().GetLicenseID());
            // Reachability is tested first and the license second, and if either fails no XML is
            // requested and the result is false.
            if (IsConnectionAvailable(url) && ServiceManager.Get<IVersionUpdateService>().IsLicenseValid)
            {
                _updateVersion = GetLatestVersionInfo(url);
                if (_updateVersion == null)
                {
                    ServiceLog.Error("Failed getting update version xml");
                    return false;
                }
                ReleaseNotes = _updateVersion.ReleaseNotes;
                PluginsVersionDefinition definition = ServiceManager.Get<ChainRepositoryService>().GetVersionDefinition();
                bool isPluginVersionHigher = definition != null && (definition.CurrentVersion < _updateVersion.Version && definition.CurrentVersion.Major == _updateVersion.Version.Major && definition.CurrentVersion.Minor == _updateVersion.Version.Minor && definition.CurrentVersion.Build == _updateVersion.Version.Build);
                return isPluginVersionHigher;
            }
            return false;
        }

        private void DownloadCompleted(object sender, AsyncCompletedEventArgs asyncCompletedEventArgs)
        {
            // Success needs both no error and no cancellation; any other outcome sets State to
            // Error and replaces Description with the failure resource.
            if (asyncCompletedEventArgs.Error == null && !asyncCompletedEventArgs.Cancelled)
            {
                State = PluginUpdateState.Run;
            }
            else
            {
                State = PluginUpdateState.Error;
                ServiceLog.Error(asyncCompletedEventArgs.Error);
                Description = ResourceService.GetString("PluginUpdateFailedDescription_F1");
            }
        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs downloadProgressChangedEventArgs)
        {
            TotalBytesToDownLoad = downloadProgressChangedEventArgs.TotalBytesToReceive;
            TotalBytesDownLoaded = downloadProgressChangedEventArgs.BytesReceived;
            // Long division truncates before the value becomes a float, so 1000 of 3000 bytes
            // gives 100000 / 3000 = 33, not 33.33.
            ProgressPercentage = (TotalBytesDownLoaded * 100) / downloadProgressChangedEventArgs.TotalBytesToReceive;
            Description = string.Format(_descriptionFormat, ProgressPercentage, TotalBytesToDownLoad);
        }

        /// <summary>
        /// Only an HttpWebRequest is sent; for any other scheme the response stays null and null is
        /// returned. A WebException is logged as a warning and also yields null, while other
        /// exceptions, including those from deserialization, propagate. The response is closed in
        /// finally in every case.
        /// </summary>
        private PluginsVersion GetLatestVersionInfo(string updateUrl)
        {
            HttpWebResponse response = null;
            PluginsVersion pluginsVersion = null;
            // Send a 'GET' request to the server.
            try
            {
                if (WebRequest.Create(updateUrl) is HttpWebRequest request)
                {
                    request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
                    request.KeepAlive = true;
                    request.Method = "GET";
                    response = request.GetResponse() as HttpWebResponse;
                }

                if (response != null)
                {
                    Stream stream = response.GetResponseStream();
                    pluginsVersion = ParseVersionXMLFile(stream);
                }
            }
            catch (WebException)
            {
                ServiceLog.Warning("Cannot locate update file at {0}", updateUrl);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            return pluginsVersion;
        }

        private bool IsConnectionAvailable(string versionUrl)
        {
            // Authority is the host, plus the port when that is not the scheme default, and only
            // this part is pinged.
            string url = new Uri(versionUrl).Authority;
            return NetworkService.Ping(url, 2000);
        }
        /// <summary>
        /// The XML is first loaded into an XmlDocument with XmlResolver null, so no external
        /// resources are resolved. It is then saved to a memory stream that is rewound to the start
        /// for the serializer. A load failure is logged and returns null, but deserialization
        /// errors are not caught here.
        /// </summary>
        private PluginsVersion ParseVersionXMLFile(Stream stream)
        {
            PluginsVersion version = null;
            MemoryStream memoryStream = null;
            XmlDocument doc;
            try
            {
                doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(stream);
                memoryStream = new MemoryStream();
                doc.Save(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception e)
            {
                ServiceLog.Error("Version update xml is invalid, Error: {0}", e.Message);
                return version;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(PluginsVersion));
            version = serializer.Deserialize(memoryStream) as PluginsVersion;
            return version;
        }
    }

    /// <summary>
    /// Maps the three elements of the version XML to properties by hand through IXmlSerializable.
    /// </summary>
    public class PluginsVersion : IXmlSerializable
    {
        //consts
        private const string VersionElement = "Version";
        private const string DownloadLinkElement = "DownloadLink";
        private const string ReleaseNotesElement = "ReleaseNotes";

        //properties
        public Version Version { get; set; }
        public string DownloadLink { get; set; }
        public string ReleaseNotes { get; set; }

        //methods
        public XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Walks every node to the end of the reader. Whenever the reader sits on an element named
        /// Version, DownloadLink or ReleaseNotes, that element's text is read into the matching
        /// property. The Version text must parse as System.Version, or its constructor throws.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.Name == VersionElement)
                {
                    Version = new Version(reader.ReadElementContentAsString());
                }
                if (reader.Name == DownloadLinkElement)
                {
                    DownloadLink = reader.ReadElementContentAsString();
                }
                if (reader.Name == ReleaseNotesElement)
                {
                    ReleaseNotes = reader.ReadElementContentAsString();
                }
            }
        }
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString(VersionElement, Version.ToString());
            writer.WriteElementString(DownloadLinkElement, DownloadLink);
            writer.WriteElementString(ReleaseNotesElement, ReleaseNotes);
        }
    }
}
