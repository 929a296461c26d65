/*
 * Presents one group of manual evidence items from a project's data store as a listable, openable
 * element. The group is the store entries for one evidence type whose file type equals the tag and
 * whose model type equals the given type. The constructor fixes the caption, takes a first
 * snapshot of matching items, builds the open command, picks an icon and looks up the matching
 * project tree node to borrow its id. RefreshItems replaces the snapshot and raises change
 * notifications. GetDataContents and the open command then work from the current snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using System.Windows.Media.Imaging;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Logger;
using Data;
using Data.Files;
using Data.Store;
using Data.ViewModels;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using ReportBase.ReportSet;
using WPFComponents.Core;
using WPFComponents.DataControllers;
using WPFComponents.Properties;
using WPFComponents.Services.Document;
using WPFComponents.Services.ProjectTree;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels.Tree;
using ManualEvidenceCategoryNode = WPFComponents.ViewModels.Tree.ManualEvidenceCategoryNode;
using ManualEvidenceNode = WPFComponents.ViewModels.Tree.ManualEvidenceNode;

namespace WPFComponents.DataDisplay.ExtractionData
{
    public class ManualEvidenceItemViewModel : IModelElementViewModel, IDocument, INamed, INotifyPropertyChanged
    {
        private readonly string _name;
        private readonly ProjectState _projectState;
        /// <summary>
        /// Filtered snapshot of the store, replaced only by RefreshItems, so it does not follow
        /// store changes until that method is called again.
        /// </summary>
        private ManualEvidence[] _items;
        private int _count;
        private int _deletedCount;

        public ManualEvidenceItemViewModel(ProjectState projectState, ManualEvidenceType manualEvidenceType, Type modelType, string tag)
        {
            _projectState = projectState;
            ManualEvidenceType = manualEvidenceType;
            ModelType = modelType;
            Tag = tag;

            // Computed once, so Caption never changes afterwards and only the count part of Name
            // can change.
            _name = ManualEvidenceGroup.GetReportTitle(projectState, modelType, tag);

            // Must run before anything reads _items, because ContainsData, Name and CanPresentData
            // dereference it without a null check.
            RefreshItems();
            // CanExecute goes through ContainsData, so the command is disabled when no item
            // matches.
            PresentDataCommand = new ActionCommand(PresentData, CanPresentData);

            if (ModelType != null)
            {
                try
                {
                    // A blank view model for the model type is built only to borrow its class
                    // icon; if that throws, the error is logged and Icon stays null.
                    var viewModel = global::ViewModels.ViewModelService.ToBlankViewModel(ModelType);
                    Icon = viewModel.ClassIconSource;
                }
                catch (Exception e)
                {
                    LoggerService.WriteError(e);
                }
            }
            else
            {
                // With no model type, a fixed camera bitmap from the resources is used instead.
                Icon = WpfHelpers.GetBitmapSource(Resources.camera32);
            }

            //Get the corresponding node from the ProjectTree (if exists) and set its GUID (the id)
            ITreeNode manualEvidenceCategoryNode;
            // EvidenceMedia is looked up under the camera evidence category; every other evidence
            // type is looked up under the phone evidence category.
            if (manualEvidenceType == ManualEvidenceType.EvidenceMedia)
            {
                manualEvidenceCategoryNode = ServiceManager.Get<ProjectTreeService>().GetNode(projectState.Guid, TreeNodeCategories.CameraEvidence, null);
            }
            else
            {
                manualEvidenceCategoryNode = ServiceManager.Get<ProjectTreeService>().GetNode(projectState.Guid, TreeNodeCategories.PhoneEvidence, null);
            }

            if (manualEvidenceCategoryNode != null)
            {
                // Two-level search that takes the first match at each level: first the category
                // child whose ModelType equals modelType, then its child whose MediaType equals
                // tag. If any level is missing, Guid keeps its default empty value.
                var manualEvidenceModelNode = manualEvidenceCategoryNode.Nodes
                    .OfType<ManualEvidenceCategoryNode>().FirstOrDefault(n => n.ModelType == modelType);
                if (manualEvidenceModelNode != null)
                {
                    var manualEvidenceMediaNode = manualEvidenceModelNode.Nodes.OfType<ManualEvidenceNode>()
                        .FirstOrDefault(n => n.MediaType == tag);
                    if (manualEvidenceMediaNode != null)
                    {
                        Guid = manualEvidenceMediaNode.Id;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Caption
        {
            get { return _name; }
        }

        public int Count
        {
            get { return _count; }
            private set
            {
                _count = value;
                OnPropertyChanged("Count");
            }
        }

        public int DeletedCount
        {
            get { return _deletedCount; }
            private set
            {
                _deletedCount = value;
                OnPropertyChanged("DeletedCount");
            }
        }

        public IViewModel DataPresenter { get; private set; }

        public ICommand PresentDataCommand { get; private set; }

        public bool ContainsData
        {
            get { return _items.Length > 0; }
        }

        public BitmapSource Icon { get; private set; }

        public event EventHandler NameChanged;

        public Guid Guid { get; private set; }

        public Type ModelType { get; private set; }

        public ManualEvidenceType ManualEvidenceType { get; private set; }

        public string Tag { get; private set; }

        public string Name
        {
            // For example, a caption of "Photos" with 3 items in the snapshot gives "Photos (3)".
            get { return string.Format("{0} ({1})", _name, _items.Length); }
        }

        public void RefreshItems()
        {
            // A null ModelType matches only entries whose ModelType is also null, and the tag is
            // compared by string value.
            _items = _projectState.DataStore.ManualEvidence[ManualEvidenceType]
                .Where(e => e.FileType == Tag && e.ModelType == ModelType).ToArray();

            Count = _items.Length;
            // Deleted items stay in Count. For example, 5 matches with 2 flagged Deleted give
            // Count 5 and DeletedCount 2.
            DeletedCount = _items.Count(e => e.Node.Deleted == DeletedState.Deleted);

            // These three properties have no setters, so they are raised by hand to make bindings
            // re-read the new snapshot.
            OnPropertyChanged("ContainsData");
            OnPropertyChanged("Caption");
            OnPropertyChanged("Name");
        }

        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Hands the current snapshot to the controller, together with the tag and the project
            // id.
            return ManualEvidenceController.GetDataContents(_items, displayMethod, Tag, _projectState.Guid);
        }

        private bool CanPresentData()
        {
            return ContainsData;
        }

        private void PresentData()
        {
            // Opens this object itself as the document, scoped to its project.
            DocumentService.Open(this, _projectState.Guid);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
