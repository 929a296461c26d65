/*
 * Wraps one media category of a project's extracted files as a view model that the tree and the
 * document area can both use. The constructor resolves the category tag from the media type and
 * takes that category's collection from the project's data store. It takes the matching tree
 * node's Id as Guid and seeds the node list from the tagged files. Collection changes, and
 * property changes on nodes subscribed along the way, end in UpdateData, which raises
 * notifications for ContainsData, Count and DeletedCount. PresentDataCommand opens this instance
 * as a document only while the list is non-empty. A closing event for the same project detaches
 * the collection and closing handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using System.Collections.Generic;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Core;
using Data.Files;
using Data.Store;
using Data.Tags;
using Data.ViewModels;
using Logic.Services.Project;
using WPFComponents.Core;
using WPFComponents.DataControllers;
using WPFComponents.ProjectTree;
using WPFComponents.Properties;
using WPFComponents.Services.Document;
using WPFComponents.Services.ProjectTree;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels.Tree;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using ViewModels;
using System.Windows.Media.Imaging;

namespace WPFComponents.DataDisplay.ExtractionData
{
    /// <summary>
    /// Presents the extracted files of one media category. _nodes is its own list, seeded from the
    /// tagged files and then kept in step with adds and removes on the category's collection, and
    /// rebuilt from it on any other change.
    /// </summary>
    public class DataFileViewModel : IModelElementViewModel, IDocument, INamed, INotifyPropertyChanged
    {
        /// <summary>
        /// Localized category name, shown alone as Caption and with the node count in Name.
        /// </summary>
        private readonly string _name;
        private readonly Guid _projectId;

        private readonly ObservableCollection<Node> _dataFilesCollection;
        /// <summary>
        /// This list, not the store collection, drives Count, DeletedCount, Name and the data
        /// handed to GetDataContents.
        /// </summary>
        private readonly List<Node> _nodes = new List<Node>();


        /// <summary>
        /// Names raised by UpdateData; each must match a public property name exactly, or bindings
        /// to that property will not refresh.
        /// </summary>
        private readonly string[] PropertiesArray = new string[]
        {
            "ContainsData", "Count", "DeletedCount"
        };

        public DataFileViewModel(ProjectState projectState, string mediaType)
        {
            CategoryTag = ProjectDataFilesCategory.GetMediaTagFromType(mediaType);
            _name = MediaTags.GetLocalizedName(CategoryTag);
            _dataFilesCollection = projectState.DataStore.DataFiles[CategoryTag];
            // Subscribed before seeding; from here on, changes to this collection are what keep
            // _nodes current.
            _dataFilesCollection.CollectionChanged += DataFilesCollectionChanged;
            ProjectService.ProjectClosing += OnProjectClosing;

            _projectId = projectState.Guid;

            var node = ServiceManager.Get<ProjectTreeService>().GetNode(projectState.Guid, TreeNodeCategories.DataFiles);

            var fileNode = node.Nodes
                .OfType<DataFileNode>()
                .FirstOrDefault(n => n.MediaType == mediaType);

            // When no DataFileNode has this media type, Guid keeps its default value, Guid.Empty.
            if (fileNode != null)
            {
                Guid = fileNode.Id;
            }

            var tag = projectState.DataStore.TaggedFiles[CategoryTag];
            // A null entry leaves the list empty, so ContainsData is false and the present command
            // stays disabled.
            if (tag != null)
            {
                _nodes.AddRange(tag);
            }

            DataPresenter = ViewModelService.ToBlankViewModel(typeof(Node));
            PresentDataCommand = new ActionCommand(PresentData, CanPresentData);
        }

        private void DataFilesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove follow the changed items. Replace, Move and Reset, a Clear on the
            // source collection among them, rebuild the list from the collection's contents.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var node in e.NewItems.OfType<Node>())
                    {
                        // Subscribing here means later edits to an added node, such as its Deleted
                        // state, refresh the counts.
                        node.PropertyChanged += DataFileChanged;
                        _nodes.Add(node);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var node in e.OldItems.OfType<Node>())
                    {
                        node.PropertyChanged -= DataFileChanged;
                        // List.Remove drops only the first occurrence, and does nothing if the
                        // node is not listed.
                        _nodes.Remove(node);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // Handlers are detached from every current entry before clearing; removing a
                    // handler that was never added has no effect.
                    _nodes.ForEach(n => n.PropertyChanged -= DataFileChanged);
                    _nodes.Clear();
                    foreach (var node in _dataFilesCollection)
                    {
                        node.PropertyChanged += DataFileChanged;
                        _nodes.Add(node);
                    }
                    break;
                default:
                    // Any action value outside the five known ones throws.
                    throw new ArgumentOutOfRangeException();
            }

            // Runs after every handled action so that bound counts reflect the new list.
            UpdateData();
        }

        private void DataFileChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateData();
        }

        private void OnProjectClosing(object sender, ProjectEventArgs e)
        {
            // ProjectClosing fires for any project, so only the project this view model was built
            // for detaches it.
            if (_projectId == e.ProjectState.Guid)
            {
                _dataFilesCollection.CollectionChanged -= DataFilesCollectionChanged;
                ProjectService.ProjectClosing -= OnProjectClosing;
            }
        }

        public Guid Guid { get; private set; }
        private string CategoryTag { get; set; }

        public string AutoName
        {
            get
            {
                // For example, a tag "Image" gives "image", and a null or empty tag gives an empty
                // string.
                return !string.IsNullOrEmpty(CategoryTag) ? CategoryTag.ToLower() : "";
            }
        }

        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Passes this view model's own list rather than the store collection, so the contents
            // match what Count reports.
            return DataFilesController.GetDataContents(_projectId, _nodes, displayMethod, CategoryTag, false);
        }

        public event EventHandler NameChanged;

        public string Name
        {
            // For example, a category named "Video" with 3 listed nodes reads "Video (3)".
            get { return string.Format("{0} ({1})", _name, _nodes.Count); }
        }

        private bool CanPresentData()
        {
            // Only a non-empty list enables PresentDataCommand.
            return ContainsData;
        }

        private void PresentData()
        {
            // Opens this instance as the document, tied to the project it was built for.
            DocumentService.Open(this, _projectId);
        }

        public IViewModel DataPresenter { get; private set; }

        public ICommand PresentDataCommand { get; private set; }

        public bool ContainsData { get { return _nodes.Count > 0; } }

        public int Count { get { return _nodes.Count; } }

        public int DeletedCount
        {
            get
            {
                var count = 0;

                // Counted afresh by a full pass on every read, and only DeletedState.Deleted
                // counts: 5 nodes, 2 of them deleted, give 2.
                for (var i = 0; i < _nodes.Count; i++)
                {
                    if (_nodes[i].Deleted == DeletedState.Deleted)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        public string Caption { get { return _name; } }

        public BitmapSource Icon
        {
            get
            {
                var iconBitmap = Resources.media_tagged;
                // Matching is exact and case-sensitive; any other tag, or null, keeps the generic
                // tagged icon.
                switch (CategoryTag)
                {
                    case "Image":
                        iconBitmap = Resources.media_pictures;
                        break;
                    case "Video":
                        iconBitmap = Resources.media_video;
                        break;
                    case "Audio":
                        iconBitmap = Resources.media_audio;
                        break;
                    case "Text":
                        iconBitmap = Resources.media_text;
                        break;
                    case "Database":
                        iconBitmap = Resources.Database32;
                        break;
                    case "Configuration":
                        iconBitmap = Resources.plist32;
                        break;
                    case "Application":
                        iconBitmap = Resources.media_application;
                        break;
                    case "Document":
                        iconBitmap = Resources.document_32;
                        break;
                }
                return WpfHelpers.GetBitmapSource(iconBitmap);
            }
        }

        private void UpdateData()
        {
            // With no subscribers nothing is raised; otherwise each name in PropertiesArray is
            // raised in turn.
            if (PropertyChanged != null)
            {
                foreach (string property in PropertiesArray)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
