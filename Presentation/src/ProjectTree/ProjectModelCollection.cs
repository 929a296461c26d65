/*
 * Shows a collection of models as a project-tree node whose text is the plural model name followed
 * by the item count, such as "Contacts (12)". The node type and the model type both come from the
 * first generic argument of the collection's runtime type. When that model type is categorized,
 * the models are grouped into a tree and mirrored as nested categorized child nodes. Each
 * collection change or category change refreshes the text and repeats that grouping pass. The
 * collection handler attached in the constructor is detached in OnRemove.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Data;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using ViewModels;

namespace Presentation.ProjectTree
{
    using Data.Models.TelephonyModels;

    using Presentation.DataControllers;

    #region Project Model Collections

    class ProjectModelCollection : ProjectNode
    {
        /// <summary>
        /// Group field names that already have a child node, shared by every level of the category
        /// tree; a name found here makes InsertAllCategories reuse the existing node instead of
        /// creating a new one.
        /// </summary>
        private readonly HashSet<string> _childGroupNames;
        private readonly bool _isCategorized;
        public ProjectModelCollection(IModelCollection modelCollection)
            : base(GetType(modelCollection), string.Format("{0} ({1})", GetModelName(modelCollection), modelCollection.Count))
        {
            ModelCollection = modelCollection;
            this.ModelCollection.CollectionChanged += OnModelCollectionChanged;
            // The model type is the first generic argument of the collection's runtime type;
            // GetType below reads the same argument to pick the node type.
            this.ModelType = ModelCollection.GetType().GetGenericArguments().First();
            // Both fields must be set before AddSubElementsToTree runs, because the grouping pass
            // reads the categorization flag and fills this set.
            _childGroupNames = new HashSet<string>();
            _isCategorized = PropertiesCategorizationManager.IsCategorized(this.ModelType);
            AddSubElementsToTree();
        }
        private void AddSubElementsToTree()
        {
            // Uncategorized model types get no children, so the node is a flat entry showing only
            // its name and count.
            if (!_isCategorized)
                return;
            // Groups all models of the collection by the categorized properties of the model type,
            // yielding nested GroupTree levels.
            var tree = PropertiesCategorizationManager.Categorize(ModelCollection.Cast<Model>(), ModelType);
            this.InsertAllCategories(tree, this, ModelCollection);
        }
        /// <summary>
        /// Walks one level of the grouped tree under currentNode and recurses into each group,
        /// passing along the collection that the group's node filters.
        /// </summary>
        private void InsertAllCategories(GroupTree<Model> groupedTree, ProjectNode currentNode, IModelCollection collection)
        {
            foreach (var child in groupedTree.Children)
            {
                // Empty groups are skipped, so no node is made for a category without items.
                if (child.ItemsCount > 0)
                {
                    var groupKey = child.GroupKey;
                    var fieldName = child.FieldName;
                    var groupFieldName = child.GroupFieldName;

                    // Name already recorded: existing children are searched from last to first for
                    // the one whose Category equals this group key, and the pass descends into it.
                    // Each categorized child visited on the way gets its text refreshed.
                    if (_childGroupNames.Contains(groupFieldName))
                    {
                        for (int i = currentNode.Nodes.Count - 1; i > -1; i--)
                        {
                            var element = currentNode.Nodes[i] as ProjectCategorizedModel;
                            if (element != null)
                            {
                                element.SetText();
                                if (element.Category == groupKey)
                                {
                                    InsertAllCategories(child, element, element.Collection);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A new category node filters the parent's collection by this group key,
                        // using the chain of field names from the root group down to this one.
                        var n = new ProjectCategorizedModel(collection, this.Type, fieldName,
                            child.GroupsChain.Select(i => i.FieldName).ToList(), groupKey);
                        n.OnCategoryChanged += OnCategoryChanged;
                        n.GroupName = groupFieldName;
                        // Nested category nodes report to their parent category node; top-level
                        // ones directly under this collection node have no such link.
                        if (currentNode is ProjectCategorizedModel)
                            n.NotifyParent += ((ProjectCategorizedModel)currentNode).OnChildNotification;
                        // The node is kept only if its filtered collection has items; only then is
                        // its group name recorded and its own subgroups added.
                        if (n.Collection.Count > 0)
                        {
                            _childGroupNames.Add(groupFieldName);
                            currentNode.Nodes.Add(n);
                            this.InsertAllCategories(child, n, n.Collection);    
                        }
                    }
                }
            }

            // After the pass, group names whose nodes became empty are dropped from the set, so
            // the next pass treats that name as new and takes the creation branch. Example: a
            // category whose last model was deleted has Count 0 here, and its name is removed.
            for (int i = currentNode.Nodes.Count - 1; i > -1; i--)
            {
                var cmN = currentNode.Nodes[i] as ProjectCategorizedModel;
                if (cmN != null && cmN.Collection.Count == 0
                    && _childGroupNames.Contains(cmN.GroupName))
                {
                    _childGroupNames.Remove(cmN.GroupName);
                }
            }
        }
        /// <summary>
        /// Raised by a category node. Refreshes the count text, reruns the grouping pass so that
        /// new or emptied groups are handled, then announces the new name.
        /// </summary>
        private void OnCategoryChanged()
        {
            Text = string.Format("{0} ({1})", GetModelName(ModelCollection), ModelCollection.Count);
            AddSubElementsToTree();
            OnNameChange();
        }
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Content is built from the whole collection, not from any single category.
            return ModelsController.GetDataContents(this.ModelCollection, displayMethod);
        }
        /// <summary>
        /// Does the same refresh as OnCategoryChanged, for additions and removals in the underlying
        /// collection. The text is rebuilt before OnNameChange so that listeners read the new
        /// count.
        /// </summary>
        private void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Text = string.Format("{0} ({1})", GetModelName(ModelCollection), ModelCollection.Count);
            AddSubElementsToTree();
            OnNameChange();
        }

        /// <summary>
        /// Maps the collection's model type to a node type by exact type match on the first generic
        /// argument; a collection type without generic arguments makes the index throw. HexBookmark
        /// and WebBookmark both map to Bookmark, and any unlisted type, including subclasses of
        /// listed ones, falls through to ModelGeneric.
        /// </summary>
        public static ProjectNodeType GetType(IModelCollection modelCollection)
        {
            var type = modelCollection.GetType();
            var genType = type.GetGenericArguments()[0];

            if (genType == typeof(SMS))
            { return ProjectNodeType.ModelSMS; }
            if (genType == typeof(Call))
            { return ProjectNodeType.ModelCallLog; }
            if (genType == typeof(Contact))
            { return ProjectNodeType.ModelContact; }
            if (genType == typeof(Location))
            { return ProjectNodeType.ModelLocation; }
            if (genType == typeof(Journey))
            { return ProjectNodeType.ModelJourney; }
            if (genType == typeof(InstantMessage))
            { return ProjectNodeType.ModelInstantMessage; }
            if (genType == typeof(Coordinate))
            { return ProjectNodeType.ModelCoordinate; }
            if (genType == typeof(Email))
            { return ProjectNodeType.ModelEmails; }
            if (genType == typeof(CalendarEntry))
            {
                return ProjectNodeType.ModelCalendar;
            }
            if (genType == typeof(MMS))
            {
                return ProjectNodeType.ModelMMS;
            }
            if (genType == typeof(LogEntry))
            { return ProjectNodeType.ModelLogEntry; }
            if (genType == typeof(HexBookmark))
            { return ProjectNodeType.Bookmark; }
            if (genType == typeof(BluetoothDevice))
            { return ProjectNodeType.ModelBluetoothDevice; }
            if (genType == typeof(Note))
            { return ProjectNodeType.ModelNote; }
            if (genType == typeof(Chat))
            { return ProjectNodeType.ModelChat; }
            if (genType == typeof(VisitedPage))
            { return ProjectNodeType.ModelVisitedPage; }
            if (genType == typeof(Cookie))
            { return ProjectNodeType.ModelCookie; }
            if (genType == typeof(WebBookmark))
            { return ProjectNodeType.Bookmark; }
            if (genType == typeof(Data.Models.ApplicationModels.ApplicationUsage))
            { return ProjectNodeType.ModelApplicationUsage; }
            if (genType == typeof(DictionaryWord))
            { return ProjectNodeType.ModelDictionaryWord; }
            if (genType == typeof(Password))
            { return ProjectNodeType.ModelPassword; }
            if (genType == typeof(SIMData))
            { return ProjectNodeType.ModelSIMData; }
            if (genType == typeof(Voicemail))
            { return ProjectNodeType.ModelVoicemail; }
            if (genType == typeof(WirelessNetwork))
            { return ProjectNodeType.ModelWirelessNetwork; }
            if (genType == typeof(Data.Models.ApplicationModels.InstalledApplication))
            { return ProjectNodeType.ModelInstalledApplication; }
            if (genType == typeof(UserAccount))
            { return ProjectNodeType.ModelUserAccount; }
            if (genType == typeof(IPConnection))
            { return ProjectNodeType.IPConnection; }
            if (genType == typeof(SharedFile))
            { return ProjectNodeType.ModelSharedFile; }
            if (genType == typeof(SearchedItem))
            { return ProjectNodeType.ModelSearchedItem; }
            if (genType == typeof(Data.Models.Map))
            { return ProjectNodeType.ModelMap; }

            return ProjectNodeType.ModelGeneric;
        }
        private static string GetModelName(IModelCollection modelCollection)
        {
            // Reads the collection's own ModelType property, not the generic argument used
            // elsewhere in this class.
            return ViewModelService.GetPluralName(modelCollection.ModelType);
        }

        internal override void OnRemove()
        {
            // Detached before base removal so that later changes to the collection no longer
            // rebuild this node.
            this.ModelCollection.CollectionChanged -= OnModelCollectionChanged;
            base.OnRemove();
        }

        /// <summary>
        /// The identifier depends only on the model type, so two collections of the same model type
        /// give the same Guid.
        /// </summary>
        public override Guid Guid { get { return Model.GetGuid(ModelType); } }

        /// <summary>
        /// Empty collections cannot be opened.
        /// </summary>
        internal override bool CanOpen { get { return ModelCollection.Count > 0; } }
        public IModelCollection ModelCollection { get; private set; }
        private Type ModelType { get; set; }
    }

    #endregion
}
