using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Common.Resources;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Tree;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Collection node that reads one or several fields to detect 'categories'.
    /// When a field has no value, the items are moved to the 'Uncategorized' category.
    /// </summary>
    public class CategorizedCollectionNode : CollectionNode
    {
        private readonly Dictionary<string, System.Collections.IList> _categories;
        private PropertyInfo _propInfo;
        private BaseNode _uncategorizedNode;
        private readonly Dictionary<string, BaseNode> _categoryNodes = new Dictionary<string, BaseNode>();

        private static readonly string UncategorizedCategory = ResourceService.GetString("DataModelsUncategorized");

        /// <summary>
        /// CategorizedCollectionNode collection node constructor
        /// </summary>
        /// <param name="collection">Collection</param>
        /// <param name="parent">parent</param>
        /// <param name="title">title, will be used as node title (no localization)</param>
        /// <param name="fieldNames">list of property field that has to be used as category values in decreasing order of priority (required)</param>
        /// <param name="image">node Image</param>
        public CategorizedCollectionNode(Guid projectId, System.Collections.IList collection, BaseNode parent, string title, string[] fieldNames, string image = null)
            : base(projectId, collection, parent, title, image)
        {
            if (fieldNames == null || fieldNames.Length == 0)
                throw new ArgumentNullException("fieldNames");

            // Capacity of 3 is only an initial size; the dictionary still grows as categories
            // appear.
            _categories = new Dictionary<string, System.Collections.IList>(3);
            CategoryFields = new List<string>(fieldNames);
            // Only the first field is ever read; the other entries are kept in CategoryFields but
            // not used for grouping here.
            Category = CategoryFields[0];
            KeepNodesSorted = true;
        }

        protected System.Collections.IList this[string category]
        {
            get { return _categories[category]; }
        }

        public string Category { get; private set; }

        public List<string> CategoryFields { get; private set; }

        protected virtual BaseNode OnAddCategoryItem(object newItem, string category)
        {
            return new BaseNode(ProjectId, this[category], this, category, Image);
        }

        /// <summary>
        /// Always returns true, including when the item joins an existing category and no new child
        /// node is made.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            var category = GetItemCategory(newItem);
    
            if (string.IsNullOrWhiteSpace(category))
                category = UncategorizedCategory;

            // AddToCategory returns true only when the category list was just created, so one
            // child node is made per category.
            if (!AddToCategory(category, newItem))
                return true;
            var node = OnAddCategoryItem(newItem, category);
            if (node != null)
            {
                _categoryNodes[category] = node;
                AddNewNode(node, category);
            }
            

            return true;
        }

        /// <summary>
        /// Add a tree child node based on the category provided.
        /// </summary>
        /// <param name="node">Node to add</param>
        /// <param name="category">Category name</param>
        protected virtual void AddNewNode(BaseNode node, String category)
        {
            //Check if this is the uncategorized node and other nodes are added
            if ( (category == CategorizedCollectionNode.UncategorizedCategory) && ( Nodes.Count == 0) && (_uncategorizedNode == null) && (category == CategorizedCollectionNode.UncategorizedCategory)) //We don't want to show items if they are not categorized and are the only elements in this node
            {
                _uncategorizedNode = node;
            }
            else
            {
                if (_uncategorizedNode != null) // There is an uncategorized node flag, we show the two nodes.
                {
                    // Both nodes are added in one bulk operation so listeners see a single change.
                    Nodes.BeginBulkOperation();
                    AddNode(_uncategorizedNode );
                    AddNode(node);
                    Nodes.EndBulkOperation();
                    _uncategorizedNode = null;
                }
                else
                {
                    AddNode(node);
                }
                // if this categorized node has items from an uncategorized node, those items are restored.
                CategorizedCollectionNode noCategory = Parent as CategorizedCollectionNode;
                while (noCategory != null)
                {
                    if (noCategory._uncategorizedNode != null)
                    {
                        noCategory.AddNode(noCategory._uncategorizedNode);
                        noCategory._uncategorizedNode = null;
                    }
                    noCategory = noCategory.Parent as CategorizedCollectionNode;

                }
            }
        }

        protected override bool OnRemoveItem(object oldItem)
        {
            string category = GetItemCategory(oldItem);
            if (string.IsNullOrWhiteSpace(category))
                category = UncategorizedCategory;

            if (RemoveFromCategory(category, oldItem))
            {
                //try remove the node
                BaseNode node;
                if (_categoryNodes.TryGetValue(category, out node))
                {
                    _categoryNodes.Remove(category);
                    if (ReferenceEquals(node, _uncategorizedNode))
                        _uncategorizedNode = null;
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        if (ReferenceEquals(Nodes[i], node))
                        {
                            Nodes.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            return true;
        }

        private bool AddToCategory(string categoryName, object item)
        {
            bool newCategory = false;

            // A new category list is a shallow clone of the source model collection when possible,
            // otherwise an ObservableCollection.
            if (!_categories.ContainsKey(categoryName))
            {
                System.Collections.IList list;
                IModelCollection coll = Collection as IModelCollection;
                if (coll != null)
                    list = coll.CloneShallow();
                else
                    list = new ObservableCollection<object>();
                _categories.Add(categoryName, list);
                newCategory = true;
            }

            _categories[categoryName].Add(item);
            return newCategory;
        }
           
        private bool RemoveFromCategory(string categoryName, object item)
        {
            bool removeCategoryNode = false;

            if (_categories.ContainsKey(categoryName))
            {
                //Remove the list from the category
                System.Collections.IList lst = _categories[categoryName];
                lst.Remove(item);

                //Remove the category if empty
                if (lst.Count == 0)
                {
                    _categories.Remove(categoryName);
                    removeCategoryNode = true;
                }
            }
            return removeCategoryNode;
        }

        /// <summary>
        /// The PropertyInfo is resolved from the first item's type and cached, so all later items
        /// are assumed to share that property; a missing property throws ArgumentException.
        /// </summary>
        protected virtual string GetItemCategory(object item)
        {
            if (_propInfo == null)
            {
                _propInfo = item.GetType().GetProperty(Category, BindingFlags.Public | BindingFlags.Instance);
                if (_propInfo == null)
                    throw new ArgumentException(string.Format("Failed to get property: {0} from type: {1}", Category, item.GetType().Name));
            }

            object value = _propInfo.GetValue(item, null);
            // A null value maps to the uncategorized name, matching the whitespace check in the
            // callers.
            return value != null ? value.ToString() : UncategorizedCategory;
        }

        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed) return;
            if (disposing)
            {
                _propInfo = null;
                _uncategorizedNode = null;
                _categories.Clear();
            }
            base.OnDispose(disposing);
        }
    }
}
