/*
 * Opens global search results as documents. Initialize subscribes OnOpenResult. A single result
 * goes straight to OpenResultDocument, and several results open one SearchDocument that lists
 * them. OpenResultDocument picks a document by the runtime type of the result item: a file item, a
 * project tree node, a collection of models or a device info view. For models and metadata fields
 * it then appends a selection data content to the document it just opened, addressed by that
 * document's Guid. The nested document classes carry the name, Guid and data contents that
 * DocumentService reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data.Files;
using Data.Models;
using Data.Store;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Interfaces.Services;
using Logic.DataContent;
using Logic.Services.Media;
using Microsoft.Practices.Prism.Events;
using WPFComponents.DataBinding.DataFiles;
using WPFComponents.Services.Document;
using WPFComponents.Services.Events.GlobalSearsh;
using WPFComponents.Services.ProjectTree;
using WPFComponents.GlobalSearchBox;
using Components.PropertiesView.Model;
using Data.Device;
using Infrastructure;
using Logic.Services;
using Logic.Services.Project;
using ViewModels;
using WPFComponents.Core;
using WPFComponents.DataControllers;
using MetaDataField = Data.Core.MetaDataField;

namespace WPFComponents.Services.UIGlobalSearch
{
    public static class UIGlobalSearchService
    {
        /// <summary>
        /// Resolved once, when the class is first used, and reused by every node result.
        /// </summary>
        private static ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();
        
        /// <summary>
        /// Must be called before any OpenGlobalSearchResultEvent is published, or the results are
        /// never handled.
        /// </summary>
        public static void Initialize()
        {
            var eventAggregator = ServiceManager.Get<IEventAggregator>();
            eventAggregator.GetEvent<OpenGlobalSearchResultEvent>().Subscribe(OnOpenResult);
        }

        private static void OnOpenResult(SearchResultEventArgs e)
        {
            if (e.SingleResult)
            {
                OpenResultDocument(e.Results.First());
            }
            else
            {
                // ToList takes a snapshot of the results, so the document does not re-enumerate
                // the event's sequence.
                DocumentService.Open(new SearchDocument(e.SearchString, e.Results.ToList()), ProjectService.SystemGuid);                
            }
        }               

        /// <summary>
        /// The single data content of a SearchDocument. Data returns the object itself, so a
        /// consumer gets both the term and the results.
        /// </summary>
        internal class SearchDataContent : IDataContent
        {
            public SearchDataContent(string term, IEnumerable<SearchResult> results)
            {
                Term = term;
                Results = results;
            }

            public string Name
            {
                get { return "SearchResults"; }
            }

            public string Term { get; private set; }
            public IEnumerable<SearchResult> Results { get; private set; }
            object IDataContent.Data { get { return this; } }
        }

        /// <summary>
        /// Shows a whole model collection. Its name includes the item count, so every collection
        /// change is re-raised as NameChanged. The collection's runtime type must have a generic
        /// argument, or First throws in the constructor.
        /// </summary>
        public class ModelsDocument : IDocument, INamed, IDisposable
        {
            public ModelsDocument(IModelCollection modelCollection)
            {
                ModelCollection = modelCollection;
                ModelCollection.CollectionChanged += ModelCollection_CollectionChanged;
                ModelType = ModelCollection.GetType().GetGenericArguments().First();
            }

            private void ModelCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                if (NameChanged != null)
                {
                    NameChanged(sender,e);
                }
            }

            public string Name
            {
                get { return string.Format("{0} ({1})", ViewModelService.GetPluralName(ModelType), ModelCollection.Count); }
            }

            public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
            {
                return ModelsController.GetDataContents(ModelCollection, displayMethod).ToList();
            }
        
            /// <summary>
            /// Taken from Model.GetGuid for the model type and not created per instance, unlike
            /// SearchDocument.
            /// </summary>
            public System.Guid Guid
            {
                get { return Model.GetGuid(ModelType); }
            }

            public event EventHandler NameChanged;

            private IModelCollection ModelCollection { get; set; }

            private Type ModelType { get; set; }

            public bool IsDisposed
            {
                get; 
                private set;
            }

            /// <summary>
            /// Can be called more than once. Removing the handler stops the collection from holding
            /// a reference to this document through its event.
            /// </summary>
            public void Dispose()
            {
                if (IsDisposed)
                {
                    return;
                }
                Dispose(true);
                IsDisposed = true;
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    ModelCollection.CollectionChanged -= ModelCollection_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// The name is a constant, so nothing in this class raises NameChanged.
        /// </summary>
        public class DeviceInfoDocument : IDocument, INamed
        {
            public DeviceInfoDocument(DeviceInfo deviceInfo)
            {
                DeviceInfo = deviceInfo;
            }

            public string Name
            {
                get { return "Device info"; }
            }

            public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
            {
                return DeviceInfoController.GetDataContents(DeviceInfo, displayMethod);
            }

            public System.Guid Guid
            {
                get { return DeviceInfo.Guid; }
            }

            public DeviceInfo DeviceInfo { get; private set; }

            public event EventHandler NameChanged;
        }

        public class SearchDocument : IDocument, INamed
        {
            public SearchDocument(string term, IEnumerable<SearchResult> results)
            {
                Term = term;
                Results = results;
                // A new Guid is made for each search, so each multi-result search opens as its own
                // document.
                Guid = System.Guid.NewGuid();
            }

            public string Name
            {
                get { return string.Format(ResourceService.GetString("PresentationServicesUIGlobalSearchSearchDocumentTitle"), Term); }
            }

            public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
            {
                // This is an iterator, so a new SearchDataContent is built each time the sequence
                // is enumerated.
                yield return new SearchDataContent(Term, Results);
            }
        
            public System.Guid Guid { get; private set; }

            private string Term { get; set; }

            private IEnumerable<SearchResult> Results { get; set; }

            public event EventHandler NameChanged;
        }
        
        /// <summary>
        /// An item of any other type opens nothing. Each branch that cannot build its document also
        /// returns without opening anything.
        /// </summary>
        public static void OpenResultDocument(SearchResult result)
        {
            object item = result.Item;

            if (item is ManualEvidence)
            {
                ManualEvidence manualEvidence = (ManualEvidence)item;
                // Opens only when the node's codec yields a data file item.
                DataFileItem dataFileItem = DataFileItem.GetFromCodec(manualEvidence.Node, ServiceManager.Get<IMediaService>().GetCodec(manualEvidence.Node));
                if (dataFileItem != null)
                {
                    new DataFileItemDocumentWrapper(dataFileItem).Open();
                    return;
                }
            }
            else if (item is Node)
            {
                Node node = (Node)item;
                // A node that maps into the project tree is selected there and opened under the
                // tree node's project id. Otherwise the code falls back to opening it as a data
                // file item.
                ITreeNode treeNode = _projectTreeService.GetFileSystemNodeFromNode(node);
                if (treeNode != null)
                {
                    _projectTreeService.SelectedNode = treeNode;
                }
                if (treeNode != null)
                {
                    DocumentService.Open(treeNode, treeNode != null ? treeNode.ProjectId : node.FileSystem.DataStore.ProjectState.Guid);
                    return;
                }

                DataFileItem dataFileItem = DataFileItem.GetFromCodec(node, ServiceManager.Get<IMediaService>().GetCodec(node));
                if (dataFileItem != null)
                {
                    new DataFileItemDocumentWrapper(dataFileItem).Open();
                    return;
                }
            }
            else if (item is Model)
            {
                Model model = (Model)item;
                IModelCollection models = model.ModelCollection;
                // A model outside any collection cannot be shown.
                if (models == null)
                {
                    return;
                }

                ModelsDocument modelsDocument = new ModelsDocument(models);
                DocumentService.Open(modelsDocument, result.ProjectId);

                // The match whose field belongs to this exact model instance is preferred, by
                // reference. The first match is the fallback, and with no matches no selection is
                // appended.
                SearchMatch match = result.Matches.FirstOrDefault(r => ReferenceEquals(r.Field.Owner, model));
                if (match == null)
                {
                    match = result.Matches.FirstOrDefault();
                }
                if (match != null)
                {
                    IDataContent dataContent = new GenericDataContent<Data.Models.WPFSearchMatch>("WPFTableSelection", new WPFSearchMatch(model, match.Field, match.FieldName, match.MatchString, match.Source));
                    // AppendData names the target by Guid, so it comes after the Open that created
                    // that document.
                    DocumentService.AppendData(new IDataContent[] { dataContent }, result.ProjectId, modelsDocument.Guid, false);
                }
            }
            else if (item is MetaDataField)
            {
                MetaDataField field = (MetaDataField)item;
                // Only fields owned by a DeviceInfo are opened.
                DeviceInfo deviceInfo = field.Owner as DeviceInfo;
                if (deviceInfo == null)
                {
                    return;
                }

                DeviceInfoDocument deviceInfoDocument = new DeviceInfoDocument(deviceInfo);
                DocumentService.Open(deviceInfoDocument, result.ProjectId);

                // An index of -1 means the field is not in the device info, so only the document
                // opens and no PropertiesSelection content is appended.
                int index = deviceInfo.IndexOf(field);
                if (index >= 0)
                {
                    IDataContent dataContent = new GenericDataContent<Components.PropertiesView.Model.SelectionParams>("PropertiesSelection", new SelectionParams(index));
                    DocumentService.AppendData(new IDataContent[] { dataContent }, result.ProjectId, deviceInfoDocument.Guid, false);
                }
            }
        }
    }
}
