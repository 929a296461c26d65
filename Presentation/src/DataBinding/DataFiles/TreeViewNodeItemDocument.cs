/*
 * Exposes a tree-view node and its whole subtree as a document. The identifier and display name
 * are fixed when it is built. Each request for data contents collects every data node under the
 * tree node again. That flat list is then passed, with the media type given at construction, to
 * DataFilesController.GetDataContents.
 */
using System;
using Presentation.Core;
using Presentation;
using System.Collections.Generic;
using Data;
using Infrastructure.Interfaces.Data;
using WPFComponents.WPFTreeView;
using Infrastructure;
using Data.Files;
using Presentation.DataControllers;

namespace Presentation.DataBinding.DataFiles
{
    public class TreeViewNodeItemDocument : IDocument
    {
        Guid _guid;
        string _name = string.Empty;
        TreeViewNodeDataFileItemVM _treeViewNodeItemVM; 
        List<Data.Files.Node> _nodes;
        string _mediaType;

        public TreeViewNodeItemDocument(TreeViewNodeDataFileItemVM treeViewNode, string mediaType)
        {
            _mediaType = mediaType;
            _treeViewNodeItemVM = treeViewNode;
            _guid = treeViewNode.Id;
            // The name is built once, so later changes to the node's text or count are not shown;
            // for example, Text "Photos" with DataCount 12 gives "Photos (12)".
            _name = string.Format("{0} ({1})", treeViewNode.Text, treeViewNode.DataCount.ToString());
        }

        private void ExtractData()
        {
            // The list is rebuilt on every call, so it reflects the tree's children and data at
            // the moment contents are requested.
            _nodes = GetNodes(_treeViewNodeItemVM);
        }

        /// <summary>
        /// Depth-first: each child's collected nodes come before this node's own Data. For a root
        /// with one child holding c1 and own data r1, the result is c1, r1.
        /// </summary>
        private List<Data.Files.Node> GetNodes(TreeViewNodeDataFileItemVM treeNode)
        {
            List<Data.Files.Node> nodes = new List<Data.Files.Node>();

            foreach (ITreeviewNode n in treeNode.Nodes)
            {
                // Every child must be a TreeViewNodeDataFileItemVM; any other ITreeviewNode makes
                // this cast throw InvalidCastException.
                TreeViewNodeDataFileItemVM n2 = (TreeViewNodeDataFileItemVM)n;
                nodes.AddRange(GetNodes(n2));
            }

            foreach (var n in treeNode.Data)
            {
                nodes.Add(n);
            }

            return nodes;
        }

        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            ExtractData();

            return DataFilesController.GetDataContents(_nodes, DisplayMethod.None, _mediaType);
        }

        #region IDocument Members

        public Guid Guid
        {
            get { return _guid; }
        }

        #endregion

        #region INamed Members

        public event EventHandler NameChanged;

        public string Name
        {
            get { return _name; }
        }

        #endregion
    }
}
