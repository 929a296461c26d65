using System;
using System.Collections.ObjectModel;
using Common.Resources;
using Data.Files;
using Data.Store;
using Infrastructure.Interfaces.Tree;
using Presentation.ProjectTree;
using FileSystem = Data.Files.FileSystem;

namespace Presentation.ViewModels.Tree
{
    /// <summary>
    /// Tree node holding one child per file system of a project, sorted and always shown.
    /// </summary>
    public class FileSystemsNode : BaseCollectionNode
    {
        #region C'Tor

        public FileSystemsNode(Guid projectId, FileSystemCollection fileSystemCollection, BaseNode parent)
            : base(projectId,
            fileSystemCollection, parent, ResourceService.GetString("GlobalFileSystems"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileSystems.png")
           
        {

            NodeCategory = Infrastructure.TreeNodeCategories.FileSystems;
            IsCountVisible = false;
            // Keeps later additions in sort order; the initial build sorts once at the end
            // instead.
            KeepNodesSorted = true;
            
            Collection = fileSystemCollection;

            BuildNodes();
        }

        #endregion //C'Tor

        #region ITreeNode Implementation 
        public override bool CanBeOpened
        {
            get { return false; }
        }
        #endregion

        #region Public Methods 



        /// <summary>
        ///Adds all the items in the collection as nodes to the nodes list of the current node
        /// </summary>
        protected void BuildNodes()
        {
            // OnAddItem is called directly so the nodes are not sorted one by one while they are
            // added.
            for (int i = 0; i < Collection.Count; i++)
            {
                // we call the internal add implementation, since we don't want to sort "on-the-fly"
                //We want to build all the nodes
                //and afterwards sort them

                OnAddItem(Collection[i]);

            }

            //Sort the nodes we just built
            this.SortNodes();


            RefreshIsEmpty();
        }

        //we always want to have this node available
        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }


        #endregion

        #region Protected Methods

        /// <summary>
        /// Every item must be a FileSystem, or the cast throws.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            //Add a new FileSystem Node to the my children
            Nodes.Add(new FileSystemNode(this.ProjectId, (FileSystem)newItem, this));
            return true;
        }

        #endregion
    }
}
