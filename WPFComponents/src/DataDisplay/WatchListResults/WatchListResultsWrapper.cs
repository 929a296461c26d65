/*
 * Opens the project document that holds a watch-list result and selects the result's first match
 * in it. OpenResult finds a tree node for the result's item. For a Node, it uses the first
 * data-file child whose media type equals the item's first tag. For a Model, it uses the node of
 * the item's model collection. After opening that node, it wraps the first match in a
 * WPFSearchMatch under the key WPFTableSelection and appends it to the document.
 */
using System;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Services.Project;
using WPFComponents.Services.Document;
using WPFComponents.Services.ProjectTree;
using WPFComponents.ViewModels.Tree;
using WPFComponents.WatchList.ViewModels;

namespace WPFComponents.DataDisplay.WatchListResults
{
    internal class WatchListResultsWrapper
    {
        private readonly Guid _projectId;

        private readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

        public WatchListResultsWrapper(Guid projectId)
        {
            _projectId = projectId;
        }

        public void OpenResult(WatchListResultViewModel data)
        {
            // Every return before DocumentService.Open leaves nothing opened; later returns leave
            // the document open without a selection.
            if (ProjectService.Projects.Count(p => p.Guid == _projectId) == 0)
                return;
            var project = ProjectService.GetProject(_projectId);
            if (project == null)
                return;
            ITreeNode nodeToOpen = null;
            var dataFile = data.Result.Item as Node;
            if (dataFile != null)
            {
                // Only the first tag counts as the media type, so an untagged node stops here.
                var mediaType = dataFile.Tags.FirstOrDefault();
                if (mediaType == null)
                    return;

                var dataFilesNode = _projectTreeService.GetNode(project.Guid, TreeNodeCategories.DataFiles);
                // The foreach casts each child to DataFileNode, so a child of any other type
                // throws InvalidCastException.
                foreach (DataFileNode child in dataFilesNode.Nodes)
                {
                    if (child.MediaType == mediaType)
                    {
                        nodeToOpen = child;
                        break;
                    }
                }
            }
            else
            {
                var model = data.Result.Item as Model;
                if (model == null)
                    return;

                var modelsNode = _projectTreeService.GetNode(project.Guid, TreeNodeCategories.AnalyzedData);
                // The collection is looked up by id in the project's data store, and that stored
                // instance is used to find the tree node.
                var collection = project.DataStore.Models.FirstOrDefault(c => c.Id == model.ModelCollection.Id);
                if (collection != null)
                    nodeToOpen = modelsNode.GetNode(collection);
            }

            if (nodeToOpen == null)
                return;

            DocumentService.Open(nodeToOpen, _projectId);

            // Only the first match is selected; a result with no matches opens the document and
            // stops.
            var match = data.Result.Matches.FirstOrDefault();
            if (match == null)
                return;

            // Data-file items carry their field in DataFileField, while model items use Field.
            var wpfMatch = dataFile != null
                               ? new WPFSearchMatch(data.Result.Item, match.DataFileField, match.FieldName,
                                                    match.MatchString, match.Source)
                               : new WPFSearchMatch(data.Result.Item, match.Field, match.FieldName,
                                                    match.MatchString, match.Source);

            var dataContent = new GenericDataContent<WPFSearchMatch>("WPFTableSelection",
                                                                     wpfMatch);
            
            // The target project comes from the result's own ProjectId, not from _projectId.
            DocumentService.AppendData(new IDataContent[] {dataContent}, data.Result.ProjectId, nodeToOpen.Id, false);
        }
    }
}
