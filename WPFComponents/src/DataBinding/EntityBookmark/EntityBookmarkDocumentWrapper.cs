/*
 * Adapts an entity bookmark to the IDocument interface so the document system can open it. When
 * the bookmarked entity is a Node, the constructor subscribes to its PropertyChanged event so that
 * any change raises NameChanged, and Dispose removes that subscription. Opening a Node goes
 * straight through DocumentService. For a Model entity, Open searches the project's analyzed-data
 * tree for the collection node whose model type matches, opens that node, and appends a
 * table-selection data content that points at the entity. GetDataContents and Guid also branch on
 * whether the entity is a Node or a Model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Services.Media;
using Logic.Services.Project;
using WPFComponents.Core;
using WPFComponents.Services.Document;
using WPFComponents.Services.ProjectTree;
using WPFComponents.ViewModels.Tree;

namespace WPFComponents.DataBinding.EntityBookmark
{
    internal class EntityBookmarkDocumentWrapper : IDocument
    {
        private readonly Data.EntityBookmark _bookmark;
        private readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

        /// <summary>
        /// A null bookmark leaves _bookmark null, and Name, Dispose and Open then do nothing or
        /// return an empty name.
        /// </summary>
        public EntityBookmarkDocumentWrapper(Data.EntityBookmark bookmark)
        {
            if (bookmark == null)
            {
                return;
            }

            _bookmark = bookmark;
            var node = _bookmark.Entity as Node;
            if (node != null)
            {
                node.PropertyChanged += ItemOnPropertyChanged;
            }
        }

        /// <summary>
        /// Every property change raises NameChanged, not only a change of the node's name.
        /// </summary>
        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            OnNameChanged(EventArgs.Empty);
        }

        public event EventHandler NameChanged;

        public void OnNameChanged(EventArgs e)
        {
            var handler = NameChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string Name
        {
            get
            {
                if (_bookmark != null)
                {
                    return _bookmark.EntityTypeName;
                }

                return "";
            }
        }

        public void Dispose()
        {
            if (_bookmark == null)
            {
                return;
            }

            // Removes the handler the constructor added, so the node's event no longer holds a
            // reference to this wrapper.
            var node = _bookmark.Entity as Node;
            if (node != null)
            {
                node.PropertyChanged -= ItemOnPropertyChanged;
            }
        }

        public void Open()
        {
            if (_bookmark == null)
            {
                return;
            }

            if (_bookmark.Entity == null)
            {
                return;
            }

            var node = _bookmark.Entity as Node;
            if (node != null)
            {
                // A Node opens this wrapper itself as the document, under the project that owns
                // the node's data store.
                DocumentService.Open(this, node.FileSystem.DataStore.ProjectState.Guid);
                return;
            }

            // With an EntityParent, the parent's type rather than the entity's picks the
            // collection node, and the entity is then looked up among the parent's multi-model
            // fields.
            bool isModel = _bookmark.EntityParent != null;
            var model = isModel ? (Model)_bookmark.EntityParent : (Model)_bookmark.Entity;
            var entityTypeName = model.GetType().Name;
            // The project registered under the bookmark's ProjectGuid is used first; otherwise the
            // model's own data store project is used.
            var project = ProjectService.GetProject(_bookmark.ProjectGuid) ?? model.ModelCollection.DataStore.ProjectState;
            if (project == null)
            {
                return;
            }

            ITreeNode requestedNode = null;

            // Each child of the AnalyzedData node either holds a model collection directly or, if
            // its category is Unknown, groups collection nodes one level down. The first
            // collection whose ModelType short name equals entityTypeName wins. For example, for a
            // Foo model, a grouping child whose own children have model types Bar and Foo yields
            // the Foo child.
            foreach (BaseNode datasource in _projectTreeService.GetNode(project.Guid, TreeNodeCategories.AnalyzedData).Nodes)
            {
                var modelCollection = datasource.Data as IModelCollection;
                if (modelCollection == null)
                {
                    if (datasource.NodeCategory == TreeNodeCategories.Unknown)
                    {
                        requestedNode =
                            datasource.Nodes.FirstOrDefault(
                                n => n.Data as IModelCollection != null && ((IModelCollection)n.Data).ModelType.Name == entityTypeName);

                        if (requestedNode != null)
                        {
                            break;
                        }
                    }

                    // A child that holds no collection and has any other category is skipped.
                    continue;
                }

                if (modelCollection.ModelType.Name != entityTypeName)
                {
                    continue;
                }

                requestedNode = datasource;
                break;
            }

            if (requestedNode != null)
            {
                DocumentService.Open(requestedNode, project.Guid);

                // Stays null for a top-level model, so the selection refers to the entity with no
                // containing field.
                IField parentField = null;
                // find the multi model field on parent that contains the entity
                if (isModel)
                {
                    foreach (var field in ((Model) _bookmark.EntityParent).GetFields())
                    {
                        var multiModelField = field.Value as IMultiModelField;
                        // Items are matched by Id, so the first multi-model field holding an item
                        // with the bookmarked entity's Id is taken.
                        if (multiModelField != null && multiModelField.Items.Any(i => i.Id == _bookmark.Entity.Id))
                        {
                            parentField = multiModelField;
                            break;
                        }
                    }
                }

                var selectionDataContent = new GenericDataContent<WPFSearchMatch>("WPFTableSelection",
                                                                                  new WPFSearchMatch(_bookmark.Entity,
                                                                                                     parentField));
                var dataContents = new List<IDataContent>
                    {
                        selectionDataContent
                    };

                // If a view for the opened node already exists, the selection is sent to that
                // view; otherwise AppendData is called without a view guid.
                var view = DocumentService.GetView(project.Guid, requestedNode.Id);
                if (view != null)
                {
                    DocumentService.AppendData(dataContents, project.Guid, view.Guid);
                }
                else
                {
                    DocumentService.AppendData(dataContents, project.Guid);
                }
            }
        }

        /// <summary>
        /// Only Node entities produce contents, decoded with the codec the media service picks for
        /// the node. Models, and nodes with no data file item, return null. The displayMethod
        /// argument is not used.
        /// </summary>
        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            var node = _bookmark.Entity as Node;
            var mediaService = new MediaService();
            if (node != null)
            {
                var dataFileItem = DataFileItem.GetFromCodec(node, mediaService.GetCodec(node));
                if (dataFileItem != null)
                {
                    return dataFileItem.DataContent;
                }
            }
            return null;
        }

        /// <summary>
        /// A Node returns its Guid, a Model returns its Id, and any other entity returns
        /// Guid.Empty.
        /// </summary>
        public Guid Guid
        {
            get
            {
                var node = _bookmark.Entity as Node;
                if (node != null)
                {
                    return node.Guid;
                }

                var model = _bookmark.Entity as Model;
                if (model != null)
                {
                    return model.Id;
                }

                return Guid.Empty;
            }
        }
    }
}
