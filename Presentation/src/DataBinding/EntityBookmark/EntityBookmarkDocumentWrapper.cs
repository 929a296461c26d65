/*
 * Adapts a bookmarked entity to the document interface so it can be named, opened and tracked like
 * any other document. When the entity is a file node, the wrapper listens to the node's property
 * changes and re-raises them as NameChanged until Dispose removes the handler, and Open hands the
 * wrapper itself to the document service. For model entities, Open resolves the owning project,
 * finds a matching child under the extraction-data tree node, opens that view and then sends it a
 * table-selection item for the model. Guid and data contents are taken from whichever node or
 * model the bookmark holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Zalvetor.Common.Services.Infrastructure.Interfaces;
using Data;
using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Media;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.Services.Document;
using Presentation.Services.ProjectTree;
using Data.ViewModels;

namespace Presentation.DataBinding.EntityBookmark
{
    class EntityBookmarkDocumentWrapper:IDocument
    {
        /// <summary>
        /// Stays null when the constructor receives null; Name, Open, Dispose and ProjectGuid then
        /// return empty results or do nothing.
        /// </summary>
        private readonly Data.EntityBookmark _bookmark;
        private ProjectTreeService _projectTreeService = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<ProjectTreeService>();

        /// <summary>
        /// A null bookmark leaves the wrapper inert instead of throwing. Only file nodes are
        /// subscribed, and Dispose must run to remove the handler, since until then the node's
        /// event keeps this wrapper reachable.
        /// </summary>
        public EntityBookmarkDocumentWrapper(Data.EntityBookmark bookmark)
        {
            if (bookmark == null)
                return;

            _bookmark = bookmark;

            Data.Files.Node node = bookmark.Entity as Data.Files.Node;
            if (node != null)
                node.PropertyChanged += ItemOnPropertyChanged;
        }

        /// <summary>
        /// Every property change on the node is forwarded as a name change, whichever property it
        /// was.
        /// </summary>
        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            OnNameChanged(EventArgs.Empty);
        }

        public event EventHandler NameChanged;
        public void OnNameChanged(EventArgs e)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            var onNameChanged = NameChanged;
            if (onNameChanged != null)
                onNameChanged(this, e);
        }

        public string Name
        {
            get
            {
                // The displayed name is the entity's type name, not a per-entity name.
                if (_bookmark != null)
                    return _bookmark.EntityTypeName;

                return "";
            }
        }

        public void Dispose()
        {
            if (this._bookmark == null)
                return;

            // Removes the same handler the constructor added, using the same file-node test.
            Data.Files.Node node = this._bookmark.Entity as Data.Files.Node;
            if (node != null)
                node.PropertyChanged -= ItemOnPropertyChanged;
        }

        public void Open()
        {
            if (this._bookmark == null)
                return;

            if (_bookmark.Entity == null)
                return;

            Data.Files.Node node = this._bookmark.Entity as Data.Files.Node;
            if (node != null)
            {
                // File nodes are opened directly, under the project that owns the node's file
                // system data store.
                DocumentService.Open(this, node.FileSystem.DataStore.ProjectState.Guid);
                return;
            }

            // The stored project guid is tried first; if no project is found, the project state of
            // the data store behind the model's collection is used.
            var project = ProjectService.GetProject(_bookmark.ProjectGuid) ??
                          ((Model)(_bookmark.Entity)).ModelCollection.DataStore.ProjectState;

            if (project == null)
                return;
            // Children of the extraction-data category are scanned, and the first whose title
            // contains the type name as a case-sensitive substring wins; for example, a title
            // "Contacts (12)" matches the type name "Contact".
            var treeNode = _projectTreeService.GetNode(project.Guid, TreeNodeCategories.ExtractionData);
            foreach (var node2 in treeNode.Nodes)
            {
                if (node2.Title.IndexOf(_bookmark.EntityTypeName) >= 0)
                {
                   Model selectedModel = _bookmark.Entity as Model;
                   if (selectedModel == null)
                   {
                        return;
                   }
                   // first make the view (model tree view) to be shown
                   DocumentService.Open(node2, project.Guid);


                   // send command to the tree view with selected item after view is open
                   var dataContent = new GenericDataContent<WPFSearchMatch>("WPFTableSelection", new WPFSearchMatch(selectedModel,null));

                   // The view is looked up only after Open so that it already exists; if it still
                   // cannot be found, the selection is appended at project level without a target
                   // view.
                   var view = DocumentService.GetView(project.Guid, node2.Id);
                   if (view != null)
                   {
                       DocumentService.AppendData(new[] {dataContent}, project.Guid, view.Guid);
                   }
                   else
                   {
                       DocumentService.AppendData(new[] { dataContent }, project.Guid);
                   }
                    // Only the first matching tree node is handled.
                    break;
            
                }
            }

        }

        /// <summary>
        /// Only file nodes yield contents, through the media service's data item cast to
        /// DataFileItem; any other entity returns null.
        /// </summary>
        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            Data.Files.Node node = this._bookmark.Entity as Data.Files.Node;
            var mediaService = new MediaService();
            //files
            if (node != null)
                return ((DataFileItem)mediaService.GetDataItem(node)).DataContent;

            return null;

        }

        /// <summary>
        /// The node's guid for files, the model's Id for models, otherwise Guid.Empty.
        /// </summary>
        public Guid Guid
        {
            get
            {
                Data.Files.Node node = this._bookmark.Entity as Data.Files.Node;
                if (node != null)
                {
                    return node.Guid;
                }
                //models
                var model = this._bookmark.Entity as Model;
                if (model != null)
                    return model.Id;

                return Guid.Empty;
            }
        }

        public Guid ProjectGuid
        {
            get { return _bookmark != null ? _bookmark.ProjectGuid : Guid.Empty; }
        }
    }
}
