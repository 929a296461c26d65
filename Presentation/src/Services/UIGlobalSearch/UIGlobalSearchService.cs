/*
 * Opens documents for global search results. Initialize subscribes to the open-result event, and
 * the handler either opens the single chosen result directly or wraps all results in a new search
 * document. OpenResultDocument handles tree nodes, models and device metadata fields by opening
 * the matching document. For models and metadata fields it then appends a selection data content
 * addressed to that document's Guid. The nested document classes supply the names, Guids and data
 * contents the document service works with, and items of any other kind open nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Components.PropertiesView.Model;
using Data.Core;
using Data.Device;
using Data.Files;
using Data.Models;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;
using Presentation.Core;
using Presentation.Services.Document;
using Presentation.Services.ProjectTree;
using WPFComponents.GlobalSearchBox;
using WPFComponents.Services.Events.GlobalSearsh;
using ModelX = Data.Models.Model;

namespace Presentation.Services.UIGlobalSearch
{
    public static class UIGlobalSearchService
    {
        /// <summary>
        /// Resolved once when the class is initialized, so the project tree service must be
        /// registered with the service manager before this class is first used.
        /// </summary>
        private static ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

        public static void Initialize()
        {
            // The handler runs on the publishing thread, and Initialize must be called before any
            // result can be opened; each further call adds another subscription.
            ServiceManager.Get<IEventAggregator>().GetEvent<OpenGlobalSearchResultEvent>().Subscribe(OnOpenResult, ThreadOption.PublisherThread, false);
        }

        private static void OnOpenResult(SearchResultEventArgs e)
        {
            // With a single result the first item is opened directly, so Results must not be empty
            // in that case.
            if (e.SingleResult)
                OpenResultDocument(e.Results.First());
            else
            {
                // The results are copied into a list, so the document keeps a fixed snapshot of
                // them.
                SearchDocument searchDocument = new SearchDocument(e.SearchString, e.Results.ToList());
                DocumentService.Open(searchDocument, ProjectService.SystemGuid);
            }
        }

        public static void OpenResultDocument(SearchResult result)
        {
            if (result.Item is Node)
            {
                Node node = (Node)result.Item;
                // A node with no file-system counterpart opens nothing; otherwise the node is
                // selected in the project tree before its document opens.
                ITreeNode fsNode = _projectTreeService.GetFileSystemNodeFromNode(node);
                if (fsNode != null)
                {
                    _projectTreeService.SelectedNode = fsNode;
                    DocumentService.Open(fsNode, fsNode.ProjectId);
                }
            }
            else if (result.Item is ModelX)
            {
                ModelX model = (ModelX)result.Item;
                IModelCollection modelCollection = model.ModelCollection;
                // A model that is not part of any collection cannot be shown in a models document,
                // so nothing opens.
                if (modelCollection == null)
                    return;

                ModelsDocument modelsDocument = new ModelsDocument(modelCollection);
                // The document is opened before the selection is appended, because AppendData
                // addresses the document by its Guid.
                DocumentService.Open(modelsDocument, result.ProjectId);

                // Prefers the match whose field belongs to this exact model instance and falls
                // back to the first match of any owner; with no matches at all, the document opens
                // without a selection.
                SearchMatch selectedMatch = result.Matches.FirstOrDefault(r => ReferenceEquals(r.Field.Owner, model));
                if (selectedMatch == null)
                    selectedMatch = result.Matches.FirstOrDefault();

                if (selectedMatch != null)
                {
                    // The selection is sent under the content name "WPFTableSelection" and carries
                    // the model, the field and the match text, so the table view can select that
                    // cell.
                    IDataContent selectionDataContent = new GenericDataContent<WPFSearchMatch>("WPFTableSelection", new WPFSearchMatch(model, selectedMatch.Field,
                        selectedMatch.FieldName, selectedMatch.MatchString, selectedMatch.Source));
                    DocumentService.AppendData(new[] { selectionDataContent }, result.ProjectId, modelsDocument.Guid);
                }
            }
            else if (result.Item is MetaDataField)
            {
                MetaDataField selectedMetaDataField = (MetaDataField)result.Item;
                // Only fields owned by a DeviceInfo are handled; a field with any other owner
                // opens nothing.
                DeviceInfo deviceInfo = selectedMetaDataField.Owner as DeviceInfo;
                if (deviceInfo == null)
                    return;

                DeviceInfoDocument deviceInfoDocument = new DeviceInfoDocument(deviceInfo);
                DocumentService.Open(deviceInfoDocument, result.ProjectId);

                int selectedMetaDataFieldIndex = deviceInfo.IndexOf(selectedMetaDataField);
                // A negative index means the field is not in the device info's list, so no
                // properties selection is appended.
                if (selectedMetaDataFieldIndex >= 0)
                {
                    SelectionParams selectionParams = new SelectionParams(selectedMetaDataFieldIndex);
                    IDataContent selectionDataContent = new GenericDataContent<SelectionParams>("PropertiesSelection", selectionParams);
                    DocumentService.AppendData(new[] { selectionDataContent }, result.ProjectId, deviceInfoDocument.Guid);
                }
            }
        }

        /// <summary>
        /// Data content that carries a search term and its results; its Data property returns the
        /// instance itself.
        /// </summary>
        internal class SearchDataContent : IDataContent
        {
            public SearchDataContent(string term, IEnumerable<SearchResult> results)
            {
                Term = term;
                Results = results;
            }

            public string Name { get { return "SearchResults"; } }
            public string Term { get; private set; }
            public IEnumerable<SearchResult> Results { get; private set; }
            object IDataContent.Data { get { return this; } }
        }

        /// <summary>
        /// Document that lists a model collection and keeps a handler attached to the collection
        /// until it is disposed.
        /// </summary>
        public class ModelsDocument : IDocument, IDisposable
        {
            public event EventHandler NameChanged;

            public ModelsDocument(IModelCollection modelCollection)
            {
                ModelCollection = modelCollection;
                // Name includes the item count, so every collection change raises NameChanged and
                // lets the title refresh.
                ModelCollection.CollectionChanged += ModelCollection_CollectionChanged;

                // The element type is the first generic argument of the collection's runtime type,
                // so a non-generic collection makes First throw here.
                ModelType = ModelCollection.GetType().GetGenericArguments().First();
            }

            void ModelCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                if (NameChanged != null)
                    NameChanged(sender, e);
            }

            public string Name { get { return string.Format("{0} ({1})", global::ViewModels.ViewModelService.GetPluralName(ModelType), ModelCollection.Count); } }

            public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
            {
                return DataControllers.ModelsController.GetDataContents(ModelCollection, displayMethod).ToList();
            }

            /// <summary>
            /// Depends only on the model type, so any collection with the same element type yields
            /// the same Guid.
            /// </summary>
            public Guid Guid { get { return ModelX.GetGuid(ModelType); } }
            private IModelCollection ModelCollection { get; set; }
            private Type ModelType { get; set; }

            public bool IsDisposed { get; private set; }
            /// <summary>
            /// Calls after the first do nothing; the first call detaches the collection handler so
            /// the collection no longer holds this document.
            /// </summary>
            public void Dispose()
            {
                if (IsDisposed)
                    return;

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

        public class DeviceInfoDocument : IDocument
        {
            public event EventHandler NameChanged;

            public DeviceInfoDocument(DeviceInfo deviceInfo)
            {
                DeviceInfo = deviceInfo;
            }

            public string Name { get { return "Device info"; } }

            public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
            {
                return DataControllers.DeviceInfoController.GetDataContents(DeviceInfo, displayMethod);
            }

            /// <summary>
            /// The wrapped device info's Guid, which AppendData uses to target this document.
            /// </summary>
            public Guid Guid { get { return DeviceInfo.Guid; } }
            public DeviceInfo DeviceInfo { get; private set; }
        }

        public class SearchDocument : IDocument
        {
            public event EventHandler NameChanged;

            public SearchDocument(string term, IEnumerable<SearchResult> results)
            {
                Term = term;
                Results = results;
                // A new Guid for each instance means every search opens its own document instead
                // of reusing an earlier one.
                Guid = Guid.NewGuid();
            }

            /// <summary>
            /// The localized title format receives the search term as its first argument.
            /// </summary>
            public string Name { get { return string.Format(ResourceService.GetString("PresentationServicesUIGlobalSearchSearchDocumentTitle"), Term); } }

            public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
            {
                // Yields one data content holding the term and the whole result list, whatever the
                // display method.
                yield return new SearchDataContent(Term, Results);
            }

            public Guid Guid { get; private set; }
            private string Term { get; set; }
            private IEnumerable<SearchResult> Results { get; set; }
        }
    }
}
