/*
 * Holds the state of one open project: its identity, store, extraction details, reports, executed
 * chains, bookmarks, watch lists and external file streams. The constructor builds every
 * collection and the DataStore, which is handed this object. Most string and identity setters
 * raise PropertyChanged so bound views refresh. Dispose detaches each bookmark from its entity,
 * empties and drops the bookmark list, then closes the external streams.
 */
using System;
using System.ComponentModel;
using System.Text;
using Data.Core;
using Data.Reporting;
using Data.Store;
using Zalvetor.Physical.Chains.Domain;
using Utils.Collections;
using Common.Resources;
using Data.Files;
using Services.Configuration;

namespace Data
{
    public class ProjectState : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Looked up once, when the class is first used; every later project reuses that string.
        /// </summary>
        private static readonly string DEFAULT_PROJECT_NAME = ResourceService.GetString(@"DataProjectStateDefaultProjectName");

        string _name;
        string _fullName;
        string _filePath;
        Guid _loaderGuid;
        string _device;
        ExtractionTypeEnum _extractionType;
        string _extractionMethod;

        public ProjectState(Guid guid)
        {
            // A new project starts as holding data whose verification has not been calculated.
            VerificationState = Files.VerificationState.HoldsDataButNotCalculated;
            this.Guid = guid;
            // DataStore is created with a reference back to this project state.
            this.DataStore = new DataStore(this);
            this.ExtractionData = new MetaData();
            // Goes through the setter, but no handler can be attached yet, so no PropertyChanged
            // event fires here.
            this.Name = DEFAULT_PROJECT_NAME;
            this.Reports = new ObservableList<ReportInfo>();
            this.ExecutedChains = new ObservableList<IChainStatus>();
            this.Loaded = false;
            this.EntityBookmarks = new ObservableList<EntityBookmark>();
            this.ActiveWatchLists = new ObservableList<WatchListData>();
            this.CaseInformationFields = new ObservableList<AdditionalFieldConfiglet>();
            this.ExternalFileStreams = new ExternalFileStreams();
        }

        /// <summary>
        /// Sends the property name to listeners; with no subscribers it does nothing.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #region Public Properties
        /// <summary>
        /// Set only by the constructor and fixed for the object's life.
        /// </summary>
        public Guid Guid { get; private set; }
        public DataStore DataStore { get; private set; }
        /// <summary>
        /// This and the following collection properties are plain auto properties and raise no
        /// change notification when replaced.
        /// </summary>
        public VerificationState VerificationState { get; set; }
        public ObservableList<EntityBookmark> EntityBookmarks { get; set; }
        public ObservableList<WatchListData> ActiveWatchLists { get; set; }
        public ObservableList<AdditionalFieldConfiglet> CaseInformationFields { get; set; }
        public ExternalFileStreams ExternalFileStreams { get; set; }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                OnPropertyChanged("FullName");
            }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        public Guid LoaderGuid
        {
            get { return _loaderGuid; }
            set
            {
                _loaderGuid = value;
                OnPropertyChanged("LoaderGuid");
            }
        }

        public string Device
        {
            get { return _device; }
            set
            {
                _device = value;
                OnPropertyChanged("Device");
            }
        }

        public ExtractionTypeEnum ExtractionType
        {
            get { return _extractionType; }
            set
            {
                _extractionType = value;
                OnPropertyChanged("ExtractionType");
            }
        }

        public string ExtractionMethod
        {
            get { return _extractionMethod; }
            set
            {
                _extractionMethod = value;
                OnPropertyChanged("ExtractionMethod");
            }
        }

        string _deviceFullName;
        public string DeviceFullName
        {
            get { return _deviceFullName; }
            set
            {
                _deviceFullName = value;
                OnPropertyChanged("DeviceFullName");
            }
        }

        bool _loaded;
        /// <summary>
        /// Unlike the neighbouring properties, setting Loaded raises no PropertyChanged, so
        /// bindings on it will not refresh.
        /// </summary>
        public bool Loaded
        {
            get { return _loaded; }
            set
            {
                _loaded = value;
            }
        }

        public bool RecoverSQLiteDeletedDataFromUnallocated { get; set; }

        public bool ContainsGarbage { get; set; }

        public MetaData ExtractionData { get; private set; }

        public ObservableList<ReportInfo> Reports { get; private set; }

        public ObservableList<IChainStatus> ExecutedChains { get; private set; }
        public string UfdVer {get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Disposable
        public void Dispose()
        {
            // Entity references are cleared before the list is emptied, so bookmarks still
            // referenced elsewhere stop holding their entities.
            foreach (var v in EntityBookmarks)
            {
                v.Entity = null;
            }

            EntityBookmarks.Clear();
            // EntityBookmarks is null after Dispose, so any code reading it afterwards must handle
            // null.
            EntityBookmarks = null;
            // Releases the streams held in ExternalFileStreams.
            this.ExternalFileStreams.CloseAll();
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
