/*
 * Shows one manual evidence type from the project's data store as a tree node and sorts its items
 * into child category nodes: one per distinct ModelType, plus one "other" node for items with no
 * ModelType. The constructor replays the existing items through OnAddItem, and later adds and
 * removes go through the same routing. Each category's collection and node are created the first
 * time an item for it arrives. BeforeReset forgets them so that the next adds rebuild them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Resources;
using Data;
using Data.Store;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using WPFComponents.DataControllers;

namespace WPFComponents.ViewModels.Tree
{
	public class ManualEvidenceMainNode : CollectionNode
	{
		public ManualEvidenceMainNode(ProjectState projectState, BaseNode parent, ManualEvidenceType type)
			: base(projectState.Guid, projectState.DataStore.ManualEvidence[type], parent, string.Empty, "pack://application:,,,/WPFComponents;component/Resources/datafiles.png")
		{
			// Only Camera maps to CameraEvidence; every other type is shown as PhoneEvidence.
			if (type == ManualEvidenceType.Camera)
			{
				NodeCategory = TreeNodeCategories.CameraEvidence;
			}
			else
			{
				NodeCategory = TreeNodeCategories.PhoneEvidence;
			}

			KeepNodesSorted = true;
			IsExpanded = true;
			IsMainNode = true;
			ManualEvidenceType = type;

			Title = LocalizedName = ManualEvidence.GetManualEvidenceTypeString(type);

			// Items already in the store are routed here once, because OnAddItem only creates
			// category nodes as items arrive.
			foreach (var item in Collection)
				OnAddItem(item);
		}

        public ManualEvidenceType ManualEvidenceType { get; private set; }

		public override bool CanBeOpened
		{
			get
			{
				return false;
			}
		}

        public override int Compare(ITreeNode x, ITreeNode y)
        {
            ManualEvidenceCategoryNode xNode = x as ManualEvidenceCategoryNode;
            ManualEvidenceCategoryNode yNode = y as ManualEvidenceCategoryNode;

            // Two nodes that are not category nodes both cast to null and compare equal here, so
            // base.Compare never orders them.
            if (xNode == yNode)
            {
                return 0;
            }

            if (xNode != null && yNode == null)
            {
                return -1;
            }

            if (xNode == null && yNode != null)
            {
                return 1;
            }

            // For example, comparing the "other" node with a model-type category node gives 1, so
            // "other" sorts after every named category.
            if (xNode == _uncategorizedNode)
            {
                return 1;
            }

            if (yNode == _uncategorizedNode)
            {
                return -1;
            }

            return base.Compare(x, y);
        }

        private readonly Dictionary<Type, IList> _categories = new Dictionary<Type, IList>();
        private ManualEvidenceCategoryNode _uncategorizedNode;
        private IList _uncategorizedCollection;

        protected override bool OnAddItem(object newItem)
        {
            ManualEvidence newEvidence = (ManualEvidence)newItem;
            IList collection = null;

            // A null ModelType cannot be a dictionary key, so these items go to a single lazily
            // created "other" node instead.
            if (newEvidence.ModelType == null)
            {
                if (_uncategorizedNode == null)
                {
                    _uncategorizedCollection = new ObservableCollection<ManualEvidence>();
                    ManualEvidenceCategoryNode otherNode = new ManualEvidenceCategoryNode(ProjectId, _uncategorizedCollection, this, ResourceService.GetString("GlobalOther"), "pack://application:,,,/WPFComponents;component/Resources/camera16.png", null);
                    _uncategorizedNode = otherNode;
                    AddNode(otherNode);
                }

                collection = _uncategorizedCollection;
            }
            else
            {
                if (!_categories.ContainsKey(newEvidence.ModelType))
                {
                    // The new collection is registered before the node that wraps it is built, so
                    // the later lookup at the end of this branch finds it.
                    _categories[newEvidence.ModelType] = new ObservableCollection<ManualEvidence>();
                    var node = new ManualEvidenceCategoryNode(ProjectId, _categories[newEvidence.ModelType], this, global::ViewModels.ViewModelService.GetPluralName(newEvidence.ModelType), ModelTypeToImage.GetSmallIconUri(newEvidence.ModelType.Name), newEvidence.ModelType);

                    AddNode(node);
                }

                collection = _categories[newEvidence.ModelType];
            }

            if (collection != null)
            {
                collection.Add(newItem);
            }

            return true;
        }

        protected override void BeforeReset()
        {
            // Only the lookup state is dropped here, so the next add creates fresh category nodes
            // and collections.
            _categories.Clear();
            _uncategorizedNode = null;
            _uncategorizedCollection = null;
        }

        protected override bool OnRemoveItem(object oldItem)
        {
            ManualEvidence oldEvidence = (ManualEvidence)oldItem;
            // If the ModelType was never seen, TryGetValue sets collection to null and nothing is
            // removed.
            IList collection = _uncategorizedCollection;
            if (oldEvidence.ModelType != null)
                _categories.TryGetValue(oldEvidence.ModelType, out collection);
            if (collection != null)
                collection.Remove(oldItem);
            return true;
        }

	}
}
