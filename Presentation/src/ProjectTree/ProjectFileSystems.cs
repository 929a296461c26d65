/*
 * Shows an observable list of FileSystem items as a tree collection node, titled with a localized
 * string.
 */
using Data.Files;
using Utils.Collections;
using Common.Resources;

namespace Presentation.ProjectTree
{
    class ProjectFileSystems : ProjectCollectionNode<ProjectFileSystemNode, FileSystem>
    {
        public ProjectFileSystems(ObservableList<FileSystem> fileSystemCollection)
            : base(fileSystemCollection, ProjectNodeType.FileSystemCollection, ResourceService.GetString("GlobalFileSystems"), true)
        {
        }

        protected override bool RemoveFilter(ProjectFileSystemNode node, FileSystem item)
        {
            // A node matches the item being removed when its Node equals that item.
            return node.Node == item;
        }   
    }
}
