/*
 * Builds the view model for a project's extraction summary: device info grouped by metadata group,
 * a sorted list of model elements, seven data-file category entries, image verification state and
 * executed chain statuses. The constructor fills each collection from the ProjectState's data
 * store and then subscribes to the store's change events. Each of those handlers, other than the
 * data-file one, first hops to the UI thread through WorkspaceManager and then rebuilds or
 * inserts. Verification runs through a VerifyImagesCommand: CanVerify stays false until its
 * completion callback sets it back and republishes VerificationStatus. DeviceInfoGroupViewModel
 * holds one named group, and DataFileViewModel mirrors one data-file category, raising count
 * notifications when its collection or nodes change and unsubscribing when its own project closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Data;
using Data.Core;
using Data.Files;
using Data.Files.Extensions;
using Data.Files.Specialized;
using Data.Store;
using Data.Tags;
using Data.ViewModels;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.DataControllers;
using Presentation.DataResources;
using Presentation.ProjectTree;
using Presentation.Services;
using Presentation.Services.Document;
using Presentation.Workspace;
using Presentation.Workspace.Command;
using Services.Trace;
using ViewModels;
using WPFComponents;
using WPFComponents.ExtractionData;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using Process = System.Diagnostics.Process;
using Presentation.Properties;
using ActionCommand = WPFComponents.Utils.MVVM.ActionCommand;
using IDataContent = Infrastructure.Interfaces.Data.IDataContent;
using System.Collections.Concurrent;

namespace Presentation.DataDisplay.ExtractionData
{
    /// <summary>
    /// Summary view model for one project; its collections are filled once in the constructor and
    /// afterwards kept current only by the change handlers it subscribes there.
    /// </summary>
    public class ExtractionDataViewModel : IExtractionDataViewModel
    {
        #region Class Members
        private readonly ProjectState _projectState;

        /// <summary>
        /// Starts true so a verification can be requested as soon as the view opens; Verify clears
        /// it and OnVerifyCompleted sets it again.
        /// </summary>
        private bool _canVerify = true;

        /// <summary>
        /// Created once over the store's images; both VerificationStatus and the hash details
        /// dialog read from this same instance.
        /// </summary>
        private VerifiedImagesViewModel _verifiedImagesVM;

        #endregion

        #region C'tors

        public ExtractionDataViewModel(ProjectState projectState)
        {
            // On a null state the constructor traces and returns, so every collection property and
            // _projectState stay null.
            if (projectState == null)
            {
                TraceService.Trace(TraceLevel.Error, "Null Project sent as argument.");
                return;
            }

            _projectState = projectState;
            DeviceName = projectState.Device;
            // ExtractionData is a snapshot taken here; no handler in this class refreshes it
            // later.
            IEnumerable<DeviceInfoViewModel> deviceInfoViewModels = _projectState.ExtractionData.Select(f => new DeviceInfoViewModel(f));
            ExtractionData = new ObservableCollection<IDeviceInfoViewModel>(deviceInfoViewModels);
            DeviceInfo = new ObservableCollection<DeviceInfoGroupViewModel>();
            // The initial device info is built before the subscription below, so this first build
            // is not repeated by a change event.
            IEnumerable<DeviceInfoViewModel> infoViewModels = _projectState.DataStore.DeviceInfo.Select(i => new DeviceInfoViewModel(i));
            RebuildDeviceInfo(infoViewModels);
            _projectState.DataStore.DeviceInfo.CollectionChanged += DeviceInfoCollectionChanged;
            Elements = new ObservableCollection<IModelElementViewModel>();
            // Coordinate, Location and Journey collections share a single
            // DeviceLocationsElementViewModel over the whole model store; the flag lets only the
            // first of them add it. Example: with Location then Journey in the list, Location adds
            // the element and Journey hits continue.
            bool alreadyHaveLocation = false;

            foreach (IModelCollection collection in projectState.DataStore.Models.GetListModels())
            {
                // Any exception while building one element is discarded and the loop moves on to
                // the next collection.
                try
                {
                    switch (collection.ModelType.Name)
                    {
                        case "Coordinate":
                        case "Location":
                        case "Journey":
                            // Inside a switch, continue applies to the enclosing foreach, so this
                            // skips to the next collection.
                            if (alreadyHaveLocation)
                                continue;

                            alreadyHaveLocation = true;
                            ModelElementViewModel deviceLocationsElement = new DeviceLocationsElementViewModel(projectState.DataStore.Models);
                            InsertTypeToModelElements(deviceLocationsElement);
                            break;

                        default:
                            ModelElementViewModel modelElement = new ModelElementViewModel(collection);
                            InsertTypeToModelElements(modelElement);
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Subscribed after the initial pass; the handler acts only on Add.
            projectState.DataStore.Models.CollectionChanged += ModelsCollectionChanged;

            // One entry per category in this fixed display order; each type is passed as an int
            // and DataFileViewModel casts it back to ProjectNodeType.
            DataFiles = new ObservableCollection<IModelElementViewModel>
            {
                new DataFileViewModel(projectState, (int) ProjectNodeType.ProjectDataFilesImages),
                new DataFileViewModel(projectState, (int) ProjectNodeType.ProjectDataFilesVideo),
                new DataFileViewModel(projectState, (int) ProjectNodeType.ProjectDataFilesAudio),
                new DataFileViewModel(projectState, (int) ProjectNodeType.ProjectDataFilesText),
                new DataFileViewModel(projectState, (int) ProjectNodeType.ProjectDataFilesDatabases),
                new DataFileViewModel(projectState, (int) ProjectNodeType.ProjectDataFilesConfigurations),
                new DataFileViewModel(projectState, (int) ProjectNodeType.ProjectDataFilesApplicationFiles)
            };

            _verifiedImagesVM = new VerifiedImagesViewModel(_projectState.DataStore.Images);
            // Read once here; it changes only when a verification completes.
            VerificationStatus = _verifiedImagesVM.VerificationState;

            //Chains Status
            ExecutedChains = new ObservableCollection<ChainStatusVM>();
            // Calling the handler directly with null arguments performs the initial fill, since it
            // rebuilds from _projectState and reads neither argument except to forward them.
            ExecutedChainsChanged(null, null);

            projectState.ExecutedChains.CollectionChanged += ExecutedChainsChanged;
        }

        #endregion

        #region Public Properties

        public string DeviceName { get; private set; }
        public ObservableCollection<IDeviceInfoViewModel> ExtractionData { get; private set; }
        public ObservableCollection<DeviceInfoGroupViewModel> DeviceInfo { get; private set; }

        public ObservableCollection<IModelElementViewModel> Elements { get; private set; }

        public ObservableCollection<IModelElementViewModel> DataFiles { get; private set; }
        public ObservableCollection<ChainStatusVM> ExecutedChains { get; private set; }

        public VerificationState VerificationStatus { get; private set; }
        public ProjectState ProjectState
        {
            get { return _projectState; }
        }

        public IEnumerable<Data.Files.Image> Images
        {
            get { return _projectState.DataStore.Images; }
        }

        /// <summary>
        /// Indicates whether or not the user can issue a new verification
        /// process (a new verification is possible after a previous verification
        /// has completed, and he is not allowed to send a new one in the meanwhile).
        /// </summary>
        public bool CanVerify
        {
            get
            {
                return _canVerify;
            }

            // Raises the notification on every set, even when the value is unchanged;
            // VerifyCommand and ShowHashDetailsCommand read this value as their can-execute test.
            set
            {
                _canVerify = value;
                OnPropertyChanged("CanVerify");
            }
        }

        #endregion

        #region Device Info

        /// <summary>
        /// Clears DeviceInfo and regroups the given items. OrderBy is stable and GroupBy keeps
        /// first-seen key order, so groups appear sorted by name and items keep their relative
        /// order inside a group. Example: groups B, A, B give group A, then group B holding the two
        /// B items in their original order. The input is enumerated after Clear, so it must not be
        /// a lazy view over DeviceInfo itself.
        /// </summary>
        private void RebuildDeviceInfo(IEnumerable<IDeviceInfoViewModel> deviceInfoViewModels)
        {
            DeviceInfo.Clear();
            IOrderedEnumerable<IDeviceInfoViewModel> orderedEnumerable = deviceInfoViewModels.OrderBy(d => d.MetaDataField.Group);
            foreach (IGrouping<string, IDeviceInfoViewModel> g in orderedEnumerable.GroupBy(d => d.MetaDataField.Group))
                DeviceInfo.Add(new DeviceInfoGroupViewModel(g.Key, g.ToArray()));
        }
        #endregion

        #region Properties
        public string DeviceFullName
        {
            get { return _projectState.DeviceFullName; }
        }

        public string Name
        {
            get { return _projectState.Name; }
        }

        public string Path
        {
            get { return _projectState.FilePath; }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command property returns a new ActionCommand instance on every read.
        /// </summary>
        public ActionCommand<string> OpenPathCommand
        {
            get
            {
                return new ActionCommand<string>(OpenPath);
            }
        }

        /// <summary>
        /// Opens the folder that contains the given path. GetDirectoryName returns null for a root
        /// or null path, and Directory.Exists(null) is false, so in those cases nothing opens.
        /// </summary>
        private void OpenPath(string projectPath)
        {
            string folder = System.IO.Path.GetDirectoryName(projectPath);

            if (System.IO.Directory.Exists(folder))
                Process.Start(folder);
        }

        public ActionCommand GenerateReportCommand
        {
            get
            {
                return new ActionCommand(GenerateReport);
            }
        }

        public ActionCommand OpenProjectSettingsCommand
        {
            get
            {
                // Its can-execute test always returns true.
                return new ActionCommand(OpenProjectSettings, () => true);
            }
        }

        public ICommand VerifyCommand
        {
            get
            {
                return new ActionCommand(Verify, () => CanVerify);
            }
        }

        public ICommand ShowHashDetailsCommand
        {
            get
            {
                // Opens a modal dialog bound to the shared verified-images view model; it is gated
                // on CanVerify, so it is unavailable while a verification runs.
                return new ActionCommand(() =>
                {
                    var window = new ImagesResultsWindow() {DataContext = _verifiedImagesVM};
                    window.ShowDialog();
                },
                () => CanVerify);
            }
        }

        /// <summary>
        /// CanVerify is cleared before Run so a second request cannot start meanwhile, and the
        /// handler is attached before Run so a completion raised during Run is still received.
        /// </summary>
        private void Verify()
        {
            CanVerify = false;
            var verifyCommand = new VerifyImagesCommand(_projectState);
            verifyCommand.OnVerifyCompleted += OnVerifyCompleted;
            verifyCommand.Run();
        }
     
        /// <summary>
        /// Off the UI thread, it re-posts itself with the same arguments and returns; the posted
        /// call on the UI thread does the actual work.
        /// </summary>
        private void OnVerifyCompleted(VerifyImagesCommand command, bool operationCompleted)
        {
            // This callback can be called from a non UI thread.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<VerifyImagesCommand, bool>(OnVerifyCompleted, command, operationCompleted);
                return;
            }

            CanVerify = true;

            if (operationCompleted)
                VerificationStatus = _verifiedImagesVM.VerificationState;
            else
                VerificationStatus = VerificationState.Unknown; //Indicate that it's broken
                        
            // VerificationStatus has a plain private setter that raises nothing, so the change is
            // announced here by hand.
            OnPropertyChanged("VerificationStatus");           

            // Each Verify creates a new command and subscribes to it, so detaching here drops that
            // command's reference to this view model.
            if (command != null)
                command.OnVerifyCompleted -= OnVerifyCompleted;
        }

        /// <summary>
        /// Rebuilds the whole list on every action rather than applying the change. Every entry in
        /// ExecutedChains must be a Logic.Chains.ChainStatus, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void ExecutedChainsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This callback can be called from a non UI thread.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(ExecutedChainsChanged, sender, e);
                return;
            }

            ExecutedChains.Clear();

            foreach (IChainStatus chain in _projectState.ExecutedChains)
            {
                ExecutedChains.Add(new ChainStatusVM((Logic.Chains.ChainStatus)chain));
            }
        }

        private void DeviceInfoCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This callback can be called from a non UI thread.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(DeviceInfoCollectionChanged, sender, e);
                return;
            }

            // The current wrappers are copied into a new list because RebuildDeviceInfo clears
            // DeviceInfo before it reads its input.
            var items = new List<IDeviceInfoViewModel>(DeviceInfo.SelectMany(g => g.DeviceInfoViewModels));
            switch (e.Action)
            {
                // New MetaDataField items are wrapped and appended, then control jumps to the
                // shared rebuild.
                case NotifyCollectionChangedAction.Add:
                    IEnumerable<DeviceInfoViewModel> newItems = e.NewItems.Cast<MetaDataField>().Select(i => new DeviceInfoViewModel(i));
                    foreach (DeviceInfoViewModel infoVm in newItems)
                        items.Add(infoVm);
                    goto case NotifyCollectionChangedAction.Replace;

                // Every wrapper whose MetaDataField equals a removed field, by default equality
                // through Contains, is dropped before the rebuild.
                case NotifyCollectionChangedAction.Remove:
                    IEnumerable<MetaDataField> removedItems = e.OldItems.Cast<MetaDataField>();
                    List<IDeviceInfoViewModel> removedItemsCollection = items.Where(i => removedItems.Contains(i.MetaDataField)).ToList();
                    foreach (IDeviceInfoViewModel deviceInfo in removedItemsCollection)
                        items.Remove(deviceInfo);
                    goto case NotifyCollectionChangedAction.Replace;


                // Reset empties the list, so the rebuild leaves DeviceInfo with no groups.
                case NotifyCollectionChangedAction.Reset:
                    items.Clear();
                    goto case NotifyCollectionChangedAction.Replace;

                // Replace and Move regroup the current wrappers, and the three cases above jump
                // here to share that rebuild.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    RebuildDeviceInfo(items);
                    break;

                // Any other action value throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Non-Add actions are filtered before the thread check, so they are ignored without a hop
        /// to the UI thread.
        /// </summary>
        private void ModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // This callback can be called from a non UI thread.
                if (WorkspaceManager.InvokeRequired)
                {
                    WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(ModelsCollectionChanged, sender, e);
                    return;
                }

                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    var collection = e.NewItems[i] as IModelCollection;
                    // Items that are not IModelCollection are skipped.
                    if (collection == null)
                        continue;

                    var modelElement = new ModelElementViewModel(collection);
                    InsertTypeToModelElements(modelElement);
                }
            }
        }

        /// <summary>
        /// Keeps Elements sorted by Caption through a linear scan for the first caption that
        /// compares greater, followed by an insert there; equal captions go after the existing
        /// ones. Example: with Calls and SMS present, inserting Contacts stops at index 1 and lands
        /// between them.
        /// </summary>
        private void InsertTypeToModelElements(IModelElementViewModel modelElement)
        {
            int i;
            for (i = 0; i < Elements.Count; i++)
            {
                if (Elements[i].Caption.CompareTo(modelElement.Caption) > 0)
                    break;
            }

            Elements.Insert(i, modelElement);
        }

        private void GenerateReport()
        {
            var generateCommand = new GenerateReportCommand();
            generateCommand.Run();
        }

        private void OpenProjectSettings()
        {
            var projectSettingsCommand = new ShowProjectSettingsCommand(_projectState);
            projectSettingsCommand.Run();
        }

        #region Property change notification implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot leave it null.
        /// </summary>
        private void OnPropertyChanged(string proeprty)
        {
            var handler = PropertyChanged;
            if (handler != null) 
                handler(this, new PropertyChangedEventArgs(proeprty));
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// One metadata group for display: a name and its own collection built from the given view
    /// models. Both setters are private and set only in the constructor, before any listener can
    /// attach.
    /// </summary>
    public class DeviceInfoGroupViewModel : INotifyPropertyChanged
    {
        private string _name;

        private ObservableCollection<IDeviceInfoViewModel> _deviceInfoViewModels;

        public string Name
        {
            get
            {
                return _name;
            }

            private set
            {
                _name = value;
                InvokePropertyChanged("Name");
            }
        }

        public ObservableCollection<IDeviceInfoViewModel> DeviceInfoViewModels
        {
            get
            {
                return _deviceInfoViewModels;
            }

            private set
            {
                _deviceInfoViewModels = value;
                InvokePropertyChanged("DeviceInfoViewModels");
            }
        }

        public DeviceInfoGroupViewModel(string name, IEnumerable<IDeviceInfoViewModel> deviceInfoViewModels)
        {
            Name = name;
            DeviceInfoViewModels = new ObservableCollection<IDeviceInfoViewModel>(deviceInfoViewModels);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void InvokePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// One data-file category such as images or audio. It mirrors the store's collection for that
    /// category in _nodes and exposes counts, a caption, an icon and a command that opens it as a
    /// document.
    /// </summary>
    public class DataFileViewModel : IModelElementViewModel, IDocument
    {
        #region Class Members

        private readonly ProjectNodeType _type;

        private readonly Guid _projectId;

        private readonly string _name;

        /// <summary>
        /// Since the stores are invarient (shouldn't be copied), we need to be able to track the changes.
        /// </summary>
        private readonly List<Data.Files.Node> _nodes = new List<Data.Files.Node>(); 

        /// <summary>
        /// The store's live collection for this category; its events drive the updates to _nodes.
        /// </summary>
        private ObservableCollection<Node> _dataFilesCollection;
        #endregion

        #region C'tor

        /// <summary>
        /// The int type is cast back to ProjectNodeType and mapped to a media tag, which keys both
        /// DataFiles and TaggedFiles and supplies the localized caption.
        /// </summary>
        public DataFileViewModel(ProjectState projectState, int type) 
        {
            _type = (ProjectNodeType)type;
            CategoryTag = ProjectDataFilesCategory.GetMediaTagFromType(_type);
            _name = MediaTags.GetLocalizedName(CategoryTag);
            _dataFilesCollection = projectState.DataStore.DataFiles[CategoryTag];
            _dataFilesCollection.CollectionChanged += DataFilesCollectionChanged;
            
            // Closing project.
            ProjectService.ProjectClosing += OnProjectClosing;
            // Kept so OnProjectClosing can tell its own project's closing from that of any other
            // project.
            _projectId = projectState.Guid;
            
            // Try to find the guid, if it's not there, an empty one is used.
            var tag = projectState.DataStore.TaggedFiles[CategoryTag];
            // With no tagged entry for the category, Guid stays Guid.Empty.
            this.Guid = tag != null ? tag.Guid : Guid.Empty;
            
            // Make sure nodes are accurate
            var collection = projectState.DataStore.TaggedFiles[CategoryTag];
            // The tagged collection is cast to IEnumerable<Node> and copied, so counts are right
            // before any change event arrives.
            if (collection != null)
                _nodes.AddRange((IEnumerable<Node>)collection);

            #region Define properties, commands and trees
            // Create Data Presenter.
            DataPresenter = ViewModelService.ToBlankViewModel(typeof(Node));

            // The command is enabled only while the category has at least one node.
            PresentDataCommand = new ActionCommand(PresentData, CanPresentData);
            #endregion
        }

        private void DataFilesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove follow the changed items. Reset, Replace and Move, a Clear among them,
            // rebuild the list from the collection's contents.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var node in e.NewItems.OfType<Node>())
                    {
                        node.PropertyChanged += DataFileChanged;
                        _nodes.Add(node);
                    }
                    
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var node in e.OldItems.OfType<Node>())
                    {
                        node.PropertyChanged -= DataFileChanged;
                        _nodes.Remove(node);
                    }
                    
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // Handlers are detached from every tracked node first, so nodes that are added
                    // back are not subscribed twice.
                    _nodes.ForEach(n => n.PropertyChanged -= DataFileChanged);
                    _nodes.Clear();
                    foreach (var node in _dataFilesCollection)
                    {
                        node.PropertyChanged += DataFileChanged;
                        _nodes.Add(node);
                    }
                    
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Runs after every handled action, so bound counts refresh once per collection change.
            UpdateData();
        }

        /// <summary>
        /// Any property change on a tracked node re-raises all three count properties; a change to
        /// Deleted, for example, refreshes DeletedCount.
        /// </summary>
        private void DataFileChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateData();
        }
        #endregion

        #region Project State EventHandlers

        /// <summary>
        /// Reacts only when the closing project's Guid matches, then detaches from the collection
        /// and from the closing event itself.
        /// </summary>
        private void OnProjectClosing(object sender, ProjectEventArgs e)
        {
            if (_projectId == e.ProjectState.Guid)
            {
                _dataFilesCollection.CollectionChanged -= DataFilesCollectionChanged;
                ProjectService.ProjectClosing -= OnProjectClosing;
            }
        }
        #endregion

        #region MediaFile ModelElementViewModel Properties

        public Guid Guid { get; private set; }
        private string CategoryTag { get; set; }

        /// <summary>
        /// The tag in lower case, or an empty string when no tag is set.
        /// </summary>
        public string AutoName
        {
            get
            {
                if (!string.IsNullOrEmpty(CategoryTag))
                    return CategoryTag.ToLower();

                return "";
            }
        }

        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Passes the tracked node list, not the store collection, so results follow what
            // _nodes currently holds.
            return DataFilesController.GetDataContents(_nodes, displayMethod, CategoryTag);
        }

        #endregion

        #region IDocumentModel Properties

        public event EventHandler NameChanged;

        public string Name
        {
            get
            {
                // The caption followed by the tracked node count; for example, a localized name
                // Images with 12 nodes gives Images (12).
                return String.Format("{0} ({1})", _name, _nodes.Count);
            }
        }
        #endregion

        #region IModelElementViewModel Properties

        private bool CanPresentData()
        {
            return ContainsData;
        }

        private void PresentData()
        {
            // Opens this category as a document under the project's id.
            DocumentService.Open(this, _projectId);
        }

        public IViewModel DataPresenter { get; private set; }

        public ICommand PresentDataCommand { get; private set; }
        
        /// <summary>
        /// Indicating whether this folder contains any file
        /// </summary>
        public bool ContainsData
        {
            get
            {
                return _nodes.Count > 0;
            }
        }

        /// <summary>
        /// This folder file count
        /// </summary>
        public int Count
        {
            get
            {
                return _nodes.Count;
            }
        }

        public int DeletedCount
        {
            get
            {
                // Counts, on each read, the nodes whose Deleted state is Deleted.
                return _nodes.Count(node => node.Deleted == DeletedState.Deleted);
            }
        } 

        public string Caption
        {
            get
            {
                // The plain localized name, without the count that Name appends.
                return _name;
            }
        }

        public BitmapSource Icon
        {
            get
            {
                Bitmap resourceIcon;

                // Maps the category tag to a bundled icon; any unmatched tag falls back to
                // media_tagged, and each read builds a new BitmapSource.
                switch (CategoryTag)
                {
                    case "Image":
                        resourceIcon = Resources.media_pictures;
                        break;
                    case "Video":
                        resourceIcon = Resources.media_video;
                        break;
                    case "Audio":
                        resourceIcon = Resources.media_audio;
                        break;
                    case "Text":
                        resourceIcon = Resources.media_text;
                        break;
                    case "Database":
                        resourceIcon = Resources.Database32;
                        break;
                    case "Configuration":
                        resourceIcon = Resources.plist32;
                        break;
                    case "Application":
                        resourceIcon = Resources.media_application;
                        break;
                    default:
                        resourceIcon = Resources.media_tagged;
                        break;
                }

                return WpfHelpers.GetBitmapSource(resourceIcon);
            }
        }
        #endregion

        #region PropertyPadModel Dependency

        /// <summary>
        /// The property names UpdateData re-raises; they must match ContainsData, Count and
        /// DeletedCount exactly for bindings to refresh.
        /// </summary>
        readonly string[] PropertiesArray = new string[] { "ContainsData", "Count", "DeletedCount" };

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns early when nothing is listening; otherwise raises one notification for each name
        /// in PropertiesArray.
        /// </summary>
        private void UpdateData()
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged == null)
                return;

            foreach (string property in PropertiesArray)
                propertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
