/*
 * Presents one project's extraction data to the UI as bindable collections: case information,
 * device info grouped by localized group, model elements kept sorted by caption, fixed data-file
 * categories, camera and phone manual evidence, executed chains and a verification status. The
 * constructor fills every collection from the project state and its data store and subscribes to
 * their change events. Each handler first moves onto the UI thread through WorkspaceManager, then
 * either rebuilds its collection from the source or merges in only the added items. Verification
 * takes one of two paths: UFDR files have their signature checked synchronously, while other
 * projects run an image verification command whose completion callback updates the status. Dispose
 * detaches the handlers the constructor attached.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using Zalvetor.Common.Services.Common;
using Components.Collection;
using Logic.Chains;
using Logic.Services.CaseInformation;
using ReportBase;
using Services.Configuration;
using Services.Trace;
using TraceLevel = Services.Trace.TraceLevel;
using Data;
using Data.Core;
using Data.Files;
using Data.Models;
using Data.Models.LocationModels;
using Data.Store;
using Utils.Collections;
using WPFComponents.ExtractionData;
using WPFComponents.Utils.MVVM;
using WPFComponents.Workspace;
using WPFComponents.Workspace.Command;

namespace WPFComponents.DataDisplay.ExtractionData
{
    public class ExtractionDataViewModel : IExtractionDataViewModel, INotifyPropertyChanged, IDisposable
    {
        #region Members

        /// <summary>
        /// Stays null when the constructor receives a null project; Dispose checks for that before
        /// unsubscribing.
        /// </summary>
        private readonly ProjectState _projectState;
        /// <summary>
        /// Gates both VerifyCommand and ShowHashDetailsCommand; false only while an image
        /// verification started by Verify is still running.
        /// </summary>
        private bool _canVerify;
        /// <summary>
        /// Gates VerifyUfdrCommand; set only for UFDR projects and cleared for good once VerifyUfdr
        /// has run.
        /// </summary>
        private bool _canVerifyUfdr;
        /// <summary>
        /// Created only for non-UFDR projects, so it is null for UFDR files; it is the dialog's
        /// DataContext and the status source after image verification finishes.
        /// </summary>
        private VerifiedImagesViewModel _verifiedImagesVM;
        /// <summary>
        /// One shared element stands for all Coordinate, Location and Journey collections; it is
        /// created by the first such collection, and later ones add nothing to Elements.
        /// </summary>
        private DeviceLocationsElementViewModel _deviceLocationsElement;

        #endregion // Members

        #region Constructors And Descructor

        public ExtractionDataViewModel(ProjectState projectState)
        {
            // Set before the null check, so CanVerify reads true even when construction stops
            // early.
            _canVerify = true;

            // On a null project every collection property stays null, and no event subscription is
            // made.
            if (null == projectState)
            {
                TraceService.Trace(TraceLevel.Error, "Null Project sent as argument.");
                return;
            }

            _projectState = projectState;

            DeviceName = projectState.Device;

            // A one-time snapshot: no handler refreshes ExtractionData afterwards.
            var extractionData = new List<DeviceInfoViewModel>(projectState.ExtractionData.Select(f => new DeviceInfoViewModel(f)));

            // CASE INFORMATION
            CaseInformationService.ProjectCaseInformationChanged += CaseInformationCollectionChanged;

            // The initial list takes every field, while CaseInformationCollectionChanged later
            // keeps only fields with a non-empty DefaultValue, so the first view can show more
            // rows than a refreshed one.
            CaseInformation = new ObservableCollection<AdditionalFieldItem>(_projectState.CaseInformationFields.Select(x => new AdditionalFieldItem(x)));

            ExtractionData = new ObservableCollection<IDeviceInfoViewModel>(extractionData);

            DeviceInfo = new ObservableCollection<DeviceInfoGroupViewModel>();
            // A deferred query; it is enumerated only when RebuildDeviceInfo sorts it.
            var reportDeviceInfo = _projectState.DataStore.DeviceInfo.Select(i => new DeviceInfoViewModel(i));
            _projectState.DataStore.DeviceInfo.CollectionChanged += DeviceInfoCollectionChanged;

            RebuildDeviceInfo(reportDeviceInfo);

            // Must exist before ModelsCollectionChanged or InsertTypeToModelElements can run,
            // since both insert into it.
            Elements = new BulkObservableCollection<IModelElementViewModel>();

            projectState.DataStore.Models.CollectionChanged += ModelsCollectionChanged;
            foreach (var collection in projectState.DataStore.Models.GetListModels())
                InsertTypeToModelElements(collection);

            // Eight fixed categories, reordered by Caption when DataFiles is built below.
            var dataFiles = new List<DataFileViewModel>()
                        {
                            new DataFileViewModel(projectState, "Application"),
                            new DataFileViewModel(projectState, "Audio"),
                            new DataFileViewModel(projectState, "Configuration"),
                            new DataFileViewModel(projectState, "Database"),
                            new DataFileViewModel(projectState, "Image"),
                            new DataFileViewModel(projectState, "Text"),
                            new DataFileViewModel(projectState, "Video"),
                            new DataFileViewModel(projectState, "Document"),
                        };

            CameraEvidenceItems = new ObservableCollection<ManualEvidenceItemViewModel>();
            PhoneEvidenceItems = new ObservableCollection<ManualEvidenceItemViewModel>();
            // Existing evidence is then seeded through the same merge routine the handlers use, so
            // a type seen again later refreshes its view model instead of adding a duplicate.
            projectState.DataStore.ManualEvidence[ManualEvidenceType.Camera].CollectionChanged += CameraEvidenceCollectionChanged;
            projectState.DataStore.ManualEvidence[ManualEvidenceType.Phone].CollectionChanged += PhoneEvidenceCollectionChanged;
            ManualEvidenceCollectionChanged(projectState.DataStore.ManualEvidence[ManualEvidenceType.Camera], ManualEvidenceType.Camera);
            ManualEvidenceCollectionChanged(projectState.DataStore.ManualEvidence[ManualEvidenceType.Phone], ManualEvidenceType.Phone);

            // The list is sorted once here, because DataFiles never changes after construction.
            DataFiles = new ObservableCollection<IModelElementViewModel>(dataFiles.OrderBy(v => v.Caption));
            // For UFDR files, the stored status is reused, and signature checking is offered only
            // while that status is still Unknown.
            if (IsUfdr)
            {
                VerificationStatus = _projectState.VerificationState;
                CanVerifyUfdr = VerificationStatus == VerificationState.Unknown;
            }
            else
            {
                // Other projects take their status from the image verification view model built
                // over the data store's images.
                _verifiedImagesVM = new VerifiedImagesViewModel(_projectState.DataStore.Images);
                VerificationStatus = _verifiedImagesVM.VerificationState;
            }

            ExecutedChains = new ObservableCollection<ChainStatusVM>();
            // Passing null arguments works because the handler ignores them and rebuilds the whole
            // list from the project state.
            ExecutedChainsChanged(null, null);
            projectState.ExecutedChains.CollectionChanged += ExecutedChainsChanged;
        }

        /// <summary>
        /// Off the UI thread it re-enters itself through SafeThreadCall and returns, so
        /// CaseInformation is touched only on the UI thread; the event arguments are ignored, and
        /// the list is rebuilt from the project state.
        /// </summary>
        private void CaseInformationCollectionChanged(object sender, ProjectStateEventArgs projectStateEventArgs)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(() =>
                {
                    CaseInformationCollectionChanged(sender, projectStateEventArgs);
                });

                return;
            }

            CaseInformation.Clear();

            foreach (var item in _projectState.CaseInformationFields.Select(x => new AdditionalFieldItem(x)))
            {
                // Fields without a default value are left out of the refreshed list.
                if(!String.IsNullOrEmpty(item.DefaultValue))
                    CaseInformation.Add(item);
            }
        }

        /// <summary>
        /// Reacts to Add actions only; removals, replacements and resets leave PhoneEvidenceItems
        /// unchanged. Off the UI thread the added items are posted asynchronously.
        /// </summary>
        private void PhoneEvidenceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (WorkspaceManager.InvokeRequired)
                {
                    WorkspaceManager.SafeThreadAsyncCall<IEnumerable<ManualEvidence>, ManualEvidenceType>(
                        (i, m) => ManualEvidenceCollectionChanged(i, m),
                        e.NewItems.Cast<ManualEvidence>(), ManualEvidenceType.Phone);
                }
                else
                {
                    ManualEvidenceCollectionChanged(e.NewItems.Cast<ManualEvidence>(), ManualEvidenceType.Phone);
                }
            }
        }

        /// <summary>
        /// Mirrors PhoneEvidenceCollectionChanged for the camera collection.
        /// </summary>
        private void CameraEvidenceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (WorkspaceManager.InvokeRequired)
                {
                    WorkspaceManager.SafeThreadAsyncCall<IEnumerable<ManualEvidence>, ManualEvidenceType>(
                        (i, m) => ManualEvidenceCollectionChanged(i, m),
                        e.NewItems.Cast<ManualEvidence>(), ManualEvidenceType.Camera);
                }
                else
                {
                    ManualEvidenceCollectionChanged(e.NewItems.Cast<ManualEvidence>(), ManualEvidenceType.Camera);
                }
            }
        }

        /// <summary>
        /// Merges evidence into the camera or phone list by the key (ModelType, evidence type, Tag
        /// equal to FileType). For example, two phone items with the same model type and file type
        /// yield one view model: the first creates it, and the second calls RefreshItems on it.
        /// </summary>
        private void ManualEvidenceCollectionChanged(IEnumerable<ManualEvidence> newItems, ManualEvidenceType manualEvidenceType)
        {
            var items = manualEvidenceType == ManualEvidenceType.Camera ? CameraEvidenceItems : PhoneEvidenceItems;
            foreach (var manualEvidence in newItems)
            {
                // Null entries in the incoming sequence are skipped.
                if (null != manualEvidence)
                {
                    var existing = items.FirstOrDefault(
                            m =>
                            m.ModelType == manualEvidence.ModelType &&
                            m.ManualEvidenceType == manualEvidenceType &&
                            m.Tag == manualEvidence.FileType);

                    if (existing != null)
                    {
                        existing.RefreshItems();
                    }
                    else
                    {
                        var newItem = new ManualEvidenceItemViewModel(ProjectState,
                                            manualEvidenceType,
                                            manualEvidence.ModelType,
                                            manualEvidence.FileType);

                        items.Add(newItem);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces DeviceInfo entirely. OrderBy is stable and GroupBy keeps first-seen key order,
        /// so groups come out sorted and items keep their source order within a group; for example,
        /// items in groups B, A, B become A[a1] then B[b1, b2].
        /// </summary>
        private void RebuildDeviceInfo(IEnumerable<IDeviceInfoViewModel> deviceInfoViewModels)
        {
            DeviceInfo.Clear();

            var orderedEnumerable = deviceInfoViewModels.OrderBy(d => d.MetaDataField.LocalizedGroup);
            var groupByEnumerable = orderedEnumerable.GroupBy(d => d.MetaDataField.LocalizedGroup);

            foreach (var group in groupByEnumerable)
                DeviceInfo.Add(new DeviceInfoGroupViewModel(group.Key, group.ToArray()));

        }

        #endregion // Constructors And Descructor

        #region Public Data

        /// <summary>
        /// Copied once from the project at construction; it is not refreshed.
        /// </summary>
        public string DeviceName { get; private set; }
        public string DeviceFullName { get { return _projectState.DeviceFullName; } }

        public string Name { get { return _projectState.Name; } }
        public string Path { get { return _projectState.FilePath; } }

        public ObservableCollection<AdditionalFieldItem> CaseInformation { get; private set; }
        public ObservableCollection<IDeviceInfoViewModel> ExtractionData { get; private set; }

        public ObservableCollection<DeviceInfoGroupViewModel> DeviceInfo { get; private set; }
        public ObservableCollection<IModelElementViewModel> Elements { get; private set; }
        public ObservableCollection<IModelElementViewModel> DataFiles { get; private set; }
        public ObservableCollection<ManualEvidenceItemViewModel> CameraEvidenceItems { get; private set; }
        public ObservableCollection<ManualEvidenceItemViewModel> PhoneEvidenceItems { get; private set; }

        public ObservableCollection<ChainStatusVM> ExecutedChains { get; private set; }

        public VerificationState VerificationStatus { get; private set; }

        public ProjectState ProjectState { get { return _projectState; } }
        public IEnumerable<Data.Files.Image> Images { get { return _projectState.DataStore.Images; } }
        /// <summary>
        /// True only for a non-empty path ending in ".ufdr" in any letter case, so "Report.UFDR"
        /// counts, and a null or empty path gives false.
        /// </summary>
        public bool IsUfdr
        {
            get
            {
                return !string.IsNullOrEmpty(_projectState.FilePath) && _projectState.FilePath.EndsWith(".ufdr", StringComparison.OrdinalIgnoreCase);
            }
        }
        /// <summary>
        /// Not raised through PropertyChanged, so bindings read it only when they re-query.
        /// </summary>
        public bool ShowVerificationBar
        {
            get
            {
                return _projectState.DataStore.Images.Count > 0 || IsUfdr;
            }
        }
        /// <summary>
        /// Each get returns a new command. The argument is a file path, and its containing
        /// directory is handed to Process.Start only if it exists; when GetDirectoryName yields
        /// null, Directory.Exists returns false and nothing happens.
        /// </summary>
        public ActionCommand<string> OpenPathCommand
        {
            get
            {
                return new ActionCommand<string>(s =>
                {
                    var dirPath = System.IO.Path.GetDirectoryName(s);
                    if (!Directory.Exists(dirPath))
                        return;

                    Process.Start(dirPath);
                });
            }
        }

        public ActionCommand GenerateReportCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    (new GenerateReportCommand()).Run();
                });
            }
        }

        public ActionCommand OpenProjectSettingsCommand
        {
            get
            {
                return new ActionCommand(
                    () =>
                    {
                        (new ShowProjectSettingsCommand(_projectState)).Run();
                    },

                    () => true);
            }
        }

        /// <summary>
        /// CanExecute reads CanVerifyUfdr at query time, so clearing that flag in VerifyUfdr
        /// disables the command.
        /// </summary>
        public ICommand VerifyUfdrCommand
        {
            get
            {
                return new ActionCommand(
                    VerifyUfdr,
                    () => CanVerifyUfdr);
            }
        }

        public ICommand VerifyCommand
        {
            get
            {
                return new ActionCommand(
                    Verify,
                    () => CanVerify);
            }
        }

        /// <summary>
        /// Shares the CanVerify gate, so the hash details dialog cannot open while image
        /// verification runs; the dialog is modal.
        /// </summary>
        public ICommand ShowHashDetailsCommand
        {
            get
            {
                return new ActionCommand(
                    () =>
                    {
                        var win = new ImagesResultsWindow { DataContext = _verifiedImagesVM };
                        win.ShowDialog();
                    },

                    () => CanVerify);
            }
        }

        #endregion // Public Data

        #region Private Helpers

        /// <summary>
        /// The button is disabled first, and the completion handler is attached before Run so a
        /// completion raised during Run is still received.
        /// </summary>
        private void Verify()
        {
            CanVerify = false;

            var cmd = new VerifyImagesCommand(_projectState);
            cmd.OnVerifyCompleted += OnVerifyCompleted;
            cmd.Run();
        }

        /// <summary>
        /// Runs on the calling thread and never re-enables CanVerifyUfdr, so a signature is checked
        /// at most once per view model.
        /// </summary>
        private void VerifyUfdr()
        {
            CanVerifyUfdr = false;

            var valid = SigningService.VerifySignedFile(_projectState.FilePath);
            if (valid)
            {
                VerificationStatus = VerificationState.Success;
                TraceService.Trace(TraceLevel.Info, "The report's signature is verified");
            }
            else
            {
                VerificationStatus = VerificationState.Failed;
                TraceService.Trace(TraceLevel.Error, "Failed verifying the report");
            }

            // Written back to the project state so a later view model starts from this result, and
            // CanVerifyUfdr then stays false for it.
            _projectState.VerificationState = VerificationStatus;
            // VerificationStatus is an auto-property, so the change must be announced explicitly.
            OnPropertyChanged("VerificationStatus");
        }

        /// <summary>
        /// Off the UI thread it reposts itself asynchronously and returns. A cancelled run sets
        /// Cancelled; a completed run takes the image view model's status, or keeps the current one
        /// if that model is null.
        /// </summary>
        private void OnVerifyCompleted(VerifyImagesCommand command, bool operationCompleted)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<VerifyImagesCommand, bool>(
                    (i, m) => OnVerifyCompleted(i, m), command, operationCompleted);

                return;
            }

            CanVerify = true;
            VerificationStatus = !operationCompleted ? VerificationState.Cancelled
                : (null != _verifiedImagesVM ? _verifiedImagesVM.VerificationState : VerificationStatus);
            OnPropertyChanged("VerificationStatus");

            // Detaching keeps each command from calling back more than once into this instance.
            if (null != command)
                command.OnVerifyCompleted -= OnVerifyCompleted;
        }

        /// <summary>
        /// Ignores the change details and rebuilds every ChainStatusVM from the project's executed
        /// chains, casting each item to ChainStatus.
        /// </summary>
        private void ExecutedChainsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(
                    (o, collectionChangedEventArgs) => ExecutedChainsChanged(o, collectionChangedEventArgs), sender, e);

                return;
            }

            ExecutedChains.Clear();
            foreach (var item in _projectState.ExecutedChains)
            {
                ExecutedChains.Add(new ChainStatusVM((ChainStatus)item));
            }
        }

        /// <summary>
        /// Any kind of change, whether add, remove or reset, triggers a full regrouping of device
        /// info.
        /// </summary>
        private void DeviceInfoCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(
                    (o, collectionChangedEventArgs) => DeviceInfoCollectionChanged(o, collectionChangedEventArgs), sender, e);

                return;
            }

            var deviceInfo = _projectState.DataStore.DeviceInfo.Select(i => new DeviceInfoViewModel(i));
            RebuildDeviceInfo(deviceInfo);
        }

        /// <summary>
        /// Only additions are handled; added items that are not IModelCollection are skipped.
        /// </summary>
        private void ModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (WorkspaceManager.InvokeRequired)
                {
                    WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(
                        (o, collectionChangedEventArgs) => ModelsCollectionChanged(o, collectionChangedEventArgs), sender, e);

                    return;
                }

                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    var collection = e.NewItems[i] as IModelCollection;
                    if (collection != null)
                        InsertTypeToModelElements(collection);
                }
            }
        }

        /// <summary>
        /// Location-like types share one element, HexBookmark collections are never shown, and
        /// every other type gets its own element. If constructing an element throws, the exception
        /// is swallowed and nothing is inserted.
        /// </summary>
        private void InsertTypeToModelElements(IModelCollection modelCollection)
        {
            IModelElementViewModel element = null;

            try
            {
                if (modelCollection.ModelType == typeof(Coordinate) || modelCollection.ModelType == typeof(Location) || modelCollection.ModelType == typeof(Journey))
                {

                    if (null == _deviceLocationsElement)
                        element = _deviceLocationsElement = new DeviceLocationsElementViewModel(_projectState.DataStore.Models);

                }
                else if (modelCollection.ModelType == typeof(HexBookmark))
                {
                    return;
                }
                else
                {
                    element = new ModelElementViewModel(modelCollection);
                }
            }
            catch (Exception)
            { }

            if (element == null)
                return;

            // Linear insertion keeps Elements sorted by Caption, and equal captions go after
            // existing ones. For example, inserting "Contacts" into [Calls, SMS] stops at index 1,
            // where "SMS" first compares greater.
            int index = 0;
            for (/*intentionally left blank*/; index < Elements.Count; index++)
            {
                if (Elements[index].Caption.CompareTo(element.Caption) > 0)
                    break;
            }

            Elements.Insert(index, element);
        }

        #endregion // Private Helpers

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raised each time a property has been changed on this object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the specified property.
        /// </summary>
        /// <param name="proeprty">The name of the property that identifies the property that changed.</param>
        private void OnPropertyChanged(string proeprty)
        {
            // The handler is tested for null because raising the event with no subscribers would
            // throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(proeprty));
        }
        #endregion // INotifyPropertyChanged Members       

        /// <summary>
        /// The setter raises notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool CanVerify
        {
            get
            {
                return _canVerify;
            }
            set
            {
                _canVerify = value;
                OnPropertyChanged("CanVerify");
            }
        }

        public bool CanVerifyUfdr
        {
            get
            {
                return _canVerifyUfdr;
            }
            set
            {
                _canVerifyUfdr = value;
                OnPropertyChanged("CanVerifyUfdr");
            }
        }

        /// <summary>
        /// Detaches the six handlers attached in the constructor, and does nothing if construction
        /// stopped on a null project.
        /// </summary>
        public void Dispose()
        {
            if (null != _projectState)
            {
                CaseInformationService.ProjectCaseInformationChanged -= CaseInformationCollectionChanged;

                _projectState.DataStore.DeviceInfo.CollectionChanged -= DeviceInfoCollectionChanged;

                _projectState.DataStore.Models.CollectionChanged -= ModelsCollectionChanged;

                _projectState.DataStore.ManualEvidence[ManualEvidenceType.Camera].CollectionChanged -= CameraEvidenceCollectionChanged;

                _projectState.DataStore.ManualEvidence[ManualEvidenceType.Phone].CollectionChanged -= PhoneEvidenceCollectionChanged;

                _projectState.ExecutedChains.CollectionChanged -= ExecutedChainsChanged;
            }
        }
    }
}
