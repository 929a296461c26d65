/*
 * Collection node listing the project's file systems, with one ProjectFileSystemNode for each
 * FileSystem in the observable list. RemoveFilter pairs a removed file system with the child that
 * wraps it.
 */
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Utils.Collections;

namespace WPFComponents.ProjectTree
{
    internal class ProjectFileSystems : ProjectCollectionNode<ProjectFileSystemNode, FileSystem>
    {
        public ProjectFileSystems(ObservableList<FileSystem> fileSystemCollection)
            : base(fileSystemCollection, ProjectNodeType.FileSystemCollection, Common.Resources.ResourceService.GetString("GlobalFileSystems"), true)
        {
        }

        protected override bool RemoveFilter(ProjectFileSystemNode node, FileSystem item)
        {
            return node.Node == item;
        }
    }
}
