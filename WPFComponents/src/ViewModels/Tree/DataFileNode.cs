/*
 * Tag node for data files that does not sync new items. When the node can be opened, its context
 * menu gains a dump entry. That entry passes this node's files, placed under a temporary directory
 * node named after the title, to FileSystemDumpService for this node's project.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Files;
using Infrastructure;
using Logic.Services.Project;
using Services.Logger;
using Services.Trace;
using Utils.Collections;
using WPFComponents.Services.FileSystemDump;

namespace WPFComponents.ViewModels.Tree
{
    public class DataFileNode : TagNode
    {
        public DataFileNode(System.Guid projectId, System.Collections.IList collection, BaseNode parent, string mediaType, bool isCarved, string image = null)
            : base(projectId, collection, parent, mediaType, isCarved, image)
        {
            SyncNewItems = false;
        }

        protected override void OnRefreshMenuItems()
        {
            // When the node cannot be opened, neither the base menu items nor the dump entry are
            // added.
            if ( ! CanBeOpened ) return;

            base.OnRefreshMenuItems();
            MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), Dump, new System.Uri("pack://application:,,,/WPFComponents;component/Resources/dumpFS.png")));
        }

        private void Dump()
        {
            var rootNode = new Node(Title, NodeType.Directory);
            IEnumerable<Node> nodes = (IEnumerable<Node>)this.Collection;
            // Each file's current Parent is recorded before the files go under the temporary root;
            // ToDictionary throws if the collection holds the same node twice, before the try
            // block.
            var parentsMapping = nodes.ToDictionary(n => n, n => n.Parent);
            try
            {
                rootNode.Children.AddRange(nodes);
                FileSystemDumpService.Dump(rootNode, false, ProjectService.GetProject(ProjectId));
            }
            catch (System.Exception exception)
            {
                TraceService.Trace(TraceLevel.Error, "An error occured while dumping files.");
                ServiceLog.Error(exception);
            }
            finally
            {
                // Runs whether the dump succeeds or fails, putting back the Parent recorded for
                // each file.
                foreach(KeyValuePair<Node, Node> node in parentsMapping)
                {
                    node.Key.Parent = node.Value;
                }
            }
        }
    }
}
