/*
 * Builds the analyzed-data branch of the project tree from the model store's collections. Each
 * collection the store reports becomes a child node, with three exceptions: coordinate, location
 * and journey collections share one device-locations node, and hex bookmarks get no node here.
 * Children pass through AddNewNode, which hides a node while it reports IsEmpty by keeping it in a
 * dictionary instead of Nodes. Node_PropertyChanged then moves nodes between that dictionary and
 * Nodes as IsEmpty changes, and re-raises children's Count changes as this node's own. OnDispose
 * detaches from the store's CollectionChanged event and clears the dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common.Resources;
using Common.Utils;
using Data.Models;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Tree;
using Microsoft.Practices.Prism.Regions;

namespace WPFComponents.ViewModels.Tree
{
    public class AnalyzedDataNode : BaseCollectionNode
    {
        ModelStore _modelStore;
        /// <summary>
        /// Set the first time any coordinate, location or journey collection arrives, so the shared
        /// device-locations node is created once.
        /// </summary>
        bool _deviceLocationsNodeCreated;
        /// <summary>
        /// Children that are empty, keyed by node Id; they stay subscribed to Node_PropertyChanged
        /// but are not in Nodes, so they are not shown.
        /// </summary>
        readonly Dictionary<Guid, ITreeNode> _emptyNodes = new Dictionary<Guid, ITreeNode>();

        protected AnalyzedDataNode(ModelStore modelStore, BaseNode parent, string image = null)
            : base(modelStore.DataStore.ProjectState.Guid, modelStore, parent, ResourceService.GetString("GlobalAnalyzedData"), image)
        {
            // This handler is detached in OnDispose.
            modelStore.CollectionChanged += Collection_CollectionChanged;
            NodeCategory = TreeNodeCategories.AnalyzedData;
            _modelStore = modelStore;
            SyncNewItems = true;
            IsExpanded = true;
            KeepNodesSorted = true;
            IsMainNode = true;
        }

        public AnalyzedDataNode(ModelStore modelStore, BaseNode parent)
            : this(modelStore, parent, "pack://application:,,,/WPFComponents;component/Resources/Models.png")
        {
        }

        public override bool CanBeOpened
        {
            get { return false; }
        }

        protected virtual BaseCollectionNode CreateNewNode(IModelCollection modelCollection)
        {
            // The attribute lookup includes inherited attributes; without it a plain ModelNode is
            // built, otherwise a categorized node grouped by the attribute's properties. Both get
            // the model type's GUID from Model.GetGuid as their recovery id.
            var categorizedProperties = (CategorizeByPropertiesAttribute)modelCollection.ModelType.GetCustomAttributes(typeof(CategorizeByPropertiesAttribute), true).FirstOrDefault();
            Guid recoveryNodeId = Model.GetGuid(modelCollection.ModelType);
            if (categorizedProperties == null)
            {
                return new ModelNode(ProjectId, modelCollection, this, modelCollection.ModelType,null, recoveryNodeId);
            }
            else
            {
                return new ModelCategorizedCollectionNode(ProjectId, modelCollection, this, modelCollection.ModelType, categorizedProperties.Properties, null, recoveryNodeId);
            }
        }

        private void CreateDeviceLocationsNode()
        {
            _deviceLocationsNodeCreated = true;
            DeviceLocationsNode node = new DeviceLocationsNode(_modelStore, this);
            AddNewNode(node);
        }

        protected virtual bool AddNewItemType(IModelCollection modelCollection)
        {
            // Matching is on the simple type name only. Coordinate, Location and Journey trigger
            // the device-locations node and return false, HexBookmark returns false, and any other
            // type returns true.
            switch (modelCollection.ModelType.Name)
            {
                case "Coordinate":
                case "Location":
                case "Journey":
                {
                    if (!_deviceLocationsNodeCreated)
                    {
                        CreateDeviceLocationsNode();
                    }
                    return false;
                }
                case "HexBookmark":
                {
                    return false;
                }
            }
            return true;
        }

        protected override bool OnAddItem(object newItem)
        {
            // The cast throws if the added item is not an IModelCollection; the return value tells
            // the base whether a node was made.
            var collection = (IModelCollection)newItem;
            if (AddNewItemType(collection))
            {
                AddNewNode(CreateNewNode(collection));
                return true;
            }
            return false;
        }

        protected virtual void AddNewNode(BaseNode node)
        {
            // Subscribing before the IsEmpty check lets a hidden node still report when it gains
            // content.
            node.PropertyChanged += Node_PropertyChanged;
            if (node.IsEmpty)
            {
                _emptyNodes.Add(node.Id, node);
            }
            else
            {
                AddNode(node);
            }
        }

        protected virtual void RemoveNode(ITreeNode node)
        {
            node.PropertyChanged -= Node_PropertyChanged;
            if (_emptyNodes.ContainsKey(node.Id))
            {
                _emptyNodes.Add(node.Id, node);
            }
            Nodes.Remove(node);
        }

        protected virtual void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "IsEmpty":
                    BaseNode node = (BaseNode)sender;
                    // For example, a node whose IsEmpty turns true leaves Nodes and waits in the
                    // dictionary. When IsEmpty turns false, the node leaves the dictionary and
                    // AddNewNode adds it to Nodes, since it is no longer empty.
                    if(node.IsEmpty)
                    {
                        if(!_emptyNodes.ContainsKey(node.Id))
                        {
                            _emptyNodes.Add(node.Id, node);
                            Nodes.Remove(node);
                        }
                    }
                    else
                    {
                        if(_emptyNodes.ContainsKey(node.Id))
                        {
                            _emptyNodes.Remove(node.Id);
                            AddNewNode(node);
                        }
                    }
                break;
                case "Count":
                    // Re-raised so bindings on this node's Count refresh when a child's count
                    // changes.
                    OnPropertyChanged("Count");
                break;
            }
        }

        protected override bool OnRemoveItem(object oldItem)
        {
            var collection = (IModelCollection)oldItem;
            // Searches only visible Nodes by comparing each Data with the removed collection, and
            // removes just the first match; a collection whose node is still hidden as empty is
            // not found, and the method returns false.
            for(int pos = 0; pos < Nodes.Count; pos++)
            {
                if (Nodes[pos].Data == collection)
                {
                    RemoveNode(Nodes[pos]);
                    return true;
                }
            }
            return false;
        }

        protected override void OnDispose(bool disposing)
        {
            // Guards against a second dispose running the cleanup again.
            if (IsDisposed) return;
            if (disposing)
            {
                if (_modelStore != null)
                    _modelStore.CollectionChanged -= Collection_CollectionChanged;
                _modelStore = null;
                _emptyNodes.Clear();
            }
            base.OnDispose(disposing);
        }
    }
}
