/*
 * Tree node for one typed model collection, labelled with the plural model name and item count and
 * refreshed whenever the collection changes. The element type, read from the collection's first
 * generic argument, picks the node type in the static lookup. Through the categorization manager,
 * it also decides whether the node grows category children. For categorized types each change
 * reruns the grouping and merges it into the existing subtree: groups already present are reused
 * by name, new non-empty groups become category nodes, and groups whose collection emptied are
 * forgotten.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Data;
using Data.Models;
using Data.Models.ApplicationModels;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Data.Models.TelephonyModels;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using ViewModels;
using WPFComponents.DataControllers;

namespace WPFComponents.ProjectTree
{
    internal class ProjectModelCollection : ProjectNode
    {
        /// <summary>
        /// The base label is built from static helpers because instance members cannot be used in
        /// the initializer; a collection of 12 gives "&lt;plural name&gt; (12)".
        /// </summary>
        public ProjectModelCollection(IModelCollection modelCollection) :
            base(GetType(modelCollection), string.Format("{0} ({1})", GetModelName(modelCollection), modelCollection.Count))
        {
            ModelCollection = modelCollection;
            ModelCollection.CollectionChanged += OnModelCollectionChanged;
            ModelType = ModelCollection.GetType().GetGenericArguments().First();
            // The set must exist before AddSubElementsToTree runs at the end of the constructor,
            // since the first grouping pass reads and fills it.
            _childGroupNames = new HashSet<string>();

            _isCategorized = PropertiesCategorizationManager.IsCategorized(ModelType);
            AddSubElementsToTree();
        }

        /// <summary>
        /// Full group names of category nodes already placed in the subtree; this is what lets
        /// repeated passes reuse nodes instead of duplicating them.
        /// </summary>
        private readonly HashSet<string> _childGroupNames; 
        private readonly bool _isCategorized;

        private void AddSubElementsToTree()
        {
            // Uncategorized model types keep a flat node with no children.
            if (!_isCategorized)
            {
                return;
            }
            GroupTree<Model> groupedTree = PropertiesCategorizationManager.Categorize(ModelCollection.Cast<Model>(), ModelType);
            InsertAllCategories(groupedTree, this, ModelCollection);
        }

        /// <summary>
        /// Walks one level of the group tree under currentNode, recursing into each group's
        /// children with the node that represents it and that node's filtered collection.
        /// </summary>
        private void InsertAllCategories(GroupTree<Model> groupedTree, ProjectNode currentNode, IModelCollection collection)
        {            
            foreach(var group in groupedTree.Children)
            {
                // Empty groups never produce nodes.
                if(group.ItemsCount == 0)
                {
                    continue;
                }                

                string groupKey = group.GroupKey;
                string groupFieldName = group.FieldName;
                string groupFullGroupName = group.GroupFieldName;

                if(_childGroupNames.Contains(groupFullGroupName))
                {
                    // Children are scanned from the last index down, e.g. 2, 1, 0 for three nodes.
                    // Each category child passed on the way has its text refreshed, and the scan
                    // stops at the first whose Category equals the group key.
                    for(int i = currentNode.Nodes.Count - 1; i > -1; --i)
                    {                        
                        ProjectCategorizedModel child = currentNode.Nodes[i] as ProjectCategorizedModel;
                        if (child != null)
                        {
                            child.SetText();
                            if (child.Category == groupKey)
                            {
                                InsertAllCategories(group, child, child.Collection);
                                break;
                            }
                        }
                    }  
                    // A known group never gets a second node, even when no child with that key was
                    // found.
                    continue;                  
                }

                ProjectCategorizedModel node = new ProjectCategorizedModel(collection, Type, groupFieldName, group.GroupsChain.Select(i => i.FieldName).ToList(), groupKey);
                // The category node reports changes through this handler, which relabels and
                // regroups the whole collection.
                node.OnCategoryChanged += OnCategoryChanged;
                node.GroupName = groupFullGroupName;
                if (currentNode is ProjectCategorizedModel)
                {
                    // Only nested category nodes are wired to notify their parent category node;
                    // top-level ones directly under this node are not.
                    node.NotifyParent += ((ProjectCategorizedModel)currentNode).OnChildNotification;
                }                                
                // The new node's own collection decides whether it is kept; if it is empty, it is
                // dropped and its name is not recorded.
                if (node.Collection.Count > 0)
                {                    
                    _childGroupNames.Add(groupFullGroupName);
                    currentNode.Nodes.Add(node);
                    InsertAllCategories(group, node, node.Collection);
                }                
            }

            //this happens when elif_collection gets empty after updating and remembered node has to be changed
            //the node, child uses item stored in dictionary to extract this collection information, but this item gets updated
            for (int i = currentNode.Nodes.Count - 1; i > -1; --i)
            {
                // Only the name is removed and this loop leaves the empty node in Nodes, so a
                // later pass that sees the group again adds a new node for it.
                ProjectCategorizedModel child = currentNode.Nodes[i] as ProjectCategorizedModel;
                if (child != null && child.Collection.Count == 0 && _childGroupNames.Contains(child.GroupName))
                {
                    _childGroupNames.Remove(child.GroupName);
                }
            }
        }
        
        /// <summary>
        /// Same refresh as a collection change: new label, regroup, then the name-change
        /// notification after the text is updated.
        /// </summary>
        private void OnCategoryChanged()
        {
            Text = string.Format("{0} ({1})", GetModelName(ModelCollection), ModelCollection.Count);
            AddSubElementsToTree();
            OnNameChange();
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return ModelsController.GetDataContents(ModelCollection, displayMethod);
        }

        private void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Text = string.Format("{0} ({1})", GetModelName(ModelCollection), ModelCollection.Count);            
            AddSubElementsToTree();
            OnNameChange();
        }

        /// <summary>
        /// Matches the element type against a fixed list in order. For example, SMS gives ModelSMS,
        /// both HexBookmark and WebBookmark give Bookmark, and any type not listed gives
        /// ModelGeneric.
        /// </summary>
        public static ProjectNodeType GetType(IModelCollection modelCollection)
        {
            Type collectionType = modelCollection.GetType();
            // The collection's runtime type must be generic; for a non-generic type the argument
            // array is empty and this index throws.
            Type elementType = collectionType.GetGenericArguments()[0];

            if (elementType == typeof(SMS))
            {
                return ProjectNodeType.ModelSMS;
            }
            if (elementType == typeof(Call))
            {
                return ProjectNodeType.ModelCallLog;
            }
            if (elementType == typeof(Contact))
            {
                return ProjectNodeType.ModelContact;
            }
            if (elementType == typeof(Location))
            {
                return ProjectNodeType.ModelLocation;
            }
            if (elementType == typeof(Journey))
            {
                return ProjectNodeType.ModelJourney;
            }
            if (elementType == typeof(InstantMessage))
            {
                return ProjectNodeType.ModelInstantMessage;
            }
            if (elementType == typeof(Coordinate))
            {
                return ProjectNodeType.ModelCoordinate;
            }
            if (elementType == typeof(Email))
            {
                return ProjectNodeType.ModelEmails;
            }
            if (elementType == typeof(CalendarEntry))
            {
                return ProjectNodeType.ModelCalendar;
            }
            if (elementType == typeof(MMS))
            {
                return ProjectNodeType.ModelMMS;
            }
            if (elementType == typeof(LogEntry))
            {
                return ProjectNodeType.ModelLogEntry;
            }
            if (elementType == typeof(HexBookmark))
            {
                return ProjectNodeType.Bookmark;
            }

	        if (elementType == typeof(BluetoothDevice))
	        {
		        return ProjectNodeType.ModelBluetoothDevice;
	        }

	        if (elementType == typeof(Note))
	        {
		        return ProjectNodeType.ModelNote;
	        }

			if (elementType == typeof(Chat))
			{
				return ProjectNodeType.ModelChat;
			}

			if (elementType == typeof(VisitedPage))
			{
				return ProjectNodeType.ModelVisitedPage;
			}

			if (elementType == typeof(Cookie))
			{
				return ProjectNodeType.ModelCookie;
			}

			if (elementType == typeof(WebBookmark))
			{
				return ProjectNodeType.Bookmark;
			}

			if (elementType == typeof(ApplicationUsage))
			{
				return ProjectNodeType.ModelApplicationUsage;
			}

            if (elementType == typeof(DictionaryWord))
	        {
		        return ProjectNodeType.ModelDictionaryWord;
	        }

	        if (elementType == typeof(Password))
	        {
		        return ProjectNodeType.ModelPassword;
	        }

	        if (elementType == typeof(SIMData))
	        {
		        return ProjectNodeType.ModelSIMData;
	        }

	        if (elementType == typeof(Voicemail))
	        {
		        return ProjectNodeType.ModelVoicemail;
	        }

	        if (elementType == typeof(WirelessNetwork))
	        {
		        return ProjectNodeType.ModelWirelessNetwork;
	        }

	        if (elementType == typeof(InstalledApplication))
	        {
		        return ProjectNodeType.ModelInstalledApplication;
	        }

            if (elementType == typeof(UserAccount))
	        {
		        return ProjectNodeType.ModelUserAccount;
	        }

            if (elementType == typeof(IPConnection))
            {
                return ProjectNodeType.IPConnection;
            }

			if (elementType == typeof(SharedFile))
	        {
				return ProjectNodeType.ModelSharedFile;
	        }

	        if (elementType == typeof(SearchedItem))
	        {
		        return ProjectNodeType.ModelSearchedItem;
	        }

	        if (elementType == typeof(Map))
            {
                return ProjectNodeType.ModelMap;
            }

            return ProjectNodeType.ModelGeneric;
        }

        /// <summary>
        /// The label uses the collection's own ModelType property, while node type and Guid use the
        /// generic argument read by reflection.
        /// </summary>
        private static string GetModelName(IModelCollection modelCollection)
        {
            return ViewModelService.GetPluralName(modelCollection.ModelType);
        }

        /// <summary>
        /// Detaches the collection handler before the base removal, so a removed node stops
        /// relabelling itself on collection changes.
        /// </summary>
        internal override void OnRemove()
        {
            ModelCollection.CollectionChanged -= OnModelCollectionChanged;
            base.OnRemove();
        }

        public override Guid Guid
        {
            get
            {
                // The Guid comes from Model.GetGuid for the element type rather than from a
                // per-instance value as in the analytics nodes.
                return Model.GetGuid(ModelType);
            }
        }

        internal override bool CanOpen
        {
            // An empty collection cannot be opened.
            get { return ModelCollection.Count > 0; }
        }

        public IModelCollection ModelCollection { get; private set; }

        private Type ModelType { get; set; }
    }
}
