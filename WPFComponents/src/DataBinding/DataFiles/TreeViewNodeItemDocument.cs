/*
 * Presents one tree-view node as a document whose contents are the data items stored anywhere in
 * its subtree. The constructor keeps the project id, media type and node, and takes the node's id
 * and a display name from it. Each call to GetDataContents first flattens the subtree into _nodes
 * and then passes that list to DataFilesController.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Data.Files;
using WPFComponents.Core;
using WPFComponents.DataControllers;
using WPFComponents.WPFTreeView;

namespace WPFComponents.DataBinding.DataFiles
{
    public class TreeViewNodeItemDocument : IDocument, INamed
    {
        private Guid _guid;
        private TreeViewNodeDataFileItemVM _treeViewNodeItemVM;
        private List<Node> _nodes;
        private string _mediaType;
        private string _name = string.Empty;
        private Guid _projectId;

        public TreeViewNodeItemDocument(Guid projectId, TreeViewNodeDataFileItemVM treeViewNode, string mediaType)
        {
            _projectId = projectId;
            _mediaType = mediaType;
            _treeViewNodeItemVM = treeViewNode;
            _guid = treeViewNode.Id;
            // For a node with text "Logs" and a TotalItemsCount of 5 the name is "Logs (5)"; it is
            // set only here.
            _name = String.Format("{0} ({1})", treeViewNode.Text, treeViewNode.TotalItemsCount.ToString());
        }

        private void ExtractData()
        {            
            _nodes = GetNodes(_treeViewNodeItemVM);
        }

        /// <summary>
        /// Depth-first: every child subtree's items come before this node's own Data, so a root
        /// with child A holding x and own data y yields [x, y].
        /// </summary>
        private List<Node> GetNodes(TreeViewNodeDataFileItemVM treeNode)
        {           
            List<Node> result = new List<Node>();
            foreach (TreeViewNodeDataFileItemVM subNode in treeNode.Nodes)
            {
                result.AddRange(GetNodes(subNode));
            }
            foreach (Node subItem in treeNode.Data)
            {
                result.Add(subItem);
            }
            return result;
        }
        #region IDocument Members

        public IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
        {
            // The list is rebuilt on every call, so items added to the tree after construction are
            // included.
            ExtractData();
            return DataFilesController.GetDataContents(_projectId, _nodes, Infrastructure.DisplayMethod.FullDisplay, _mediaType,false);
        }

        public Guid Guid
        {
            get
            {
                return _guid;
            }            
        }

        public event EventHandler NameChanged;

        public string Name
        {
            get 
            {
                return _name;
            }                       
        }

        #endregion
    }
}
