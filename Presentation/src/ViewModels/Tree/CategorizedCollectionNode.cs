using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Common.Resources;

namespace Presentation.ViewModels.Tree
{
    /// <summary>
    /// This class presents a collection node that is categorized.
    /// </summary>
    public class CategorizedCollectionNode : CollectionNode
    {
        /// <summary>
        /// Items with no category value go under this localized name.
        /// </summary>
        private static readonly string UncategorizedCategory = ResourceService.GetString("DataModelsUncategorized");

        #region Members

        private readonly Dictionary<string, ObservableCollection<object>> _categories;
        private PropertyInfo _propInfo;
        private BaseNode _uncategorizedNode;

        /// <summary>
        /// Gets the current category name
        /// </summary>
        public string Category { get; private set; }

        public List<string> CategoryFields { get; private set; }

        /// <summary>
        /// Throws KeyNotFoundException for a category with no items.
        /// </summary>
        protected IList this[string category]
        {
            get { return _categories[category]; }
        }

        #endregion // Members

        #region Constructors
        /// <summary>
        /// Creates a new instance of <see cref="CategorizedCollectionNode"/>
        /// </summary>
        /// <param name="projectId">Project id that the node is inside.</param>
        /// <param name="collection">Collection of raw data</param>
        /// <param name="parent">Parent node</param>
        /// <param name="title">Title or name for the node</param>
        /// <param name="fieldNames"></param>
        /// <param name="image">Icon to represent this node</param>
        public CategorizedCollectionNode(Guid projectId, IList collection, BaseNode parent, string title, string[] fieldNames, string image = null)
            : base(projectId, collection, parent, title, image)
        {
            // Throws for an empty array as well as null, because CategoryFields[0] is needed for
            // Category.
            if (fieldNames == null || fieldNames.Length == 0)
            {
                throw new ArgumentNullException("fieldNames");
            }

            // Maps each category name to the items in it; a category exists only while it holds at
            // least one item.
            _categories = new Dictionary<string, ObservableCollection<object>>(3);
            CategoryFields = new List<string>(fieldNames);
            // Only the first field groups this level; the rest are used by nested nodes.
            Category = CategoryFields[0];
            KeepNodesSorted = true;
        }

        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Called when a new item is added to the collection (only if the item is new)
        /// </summary>
        /// <param name="newItem">The new item</param>
        /// <returns>
        /// Returns true in case the new item replaces older item.
        /// </returns>
        protected override bool OnAddItem(object newItem)
        {
            string category = GetItemCategory(newItem);
            if (string.IsNullOrWhiteSpace(category))
            {
                category = UncategorizedCategory;
            }

            //AddToCategory
            if (AddToCategory(category, newItem))
            {
                BaseNode childNode = OnAddCategoryItem(newItem, category);

                if (childNode != null)
                {
                    AddNewNode(childNode, category);
                }
            }

            // Always true, whether or not a child node was created.
            return true;
        }

        /// <summary>
        /// This method is called when a new categorized node is about to be added.
        /// </summary>
        /// <param name="node">The node to add</param>
        /// <param name="category">The nodes category</param>
        protected virtual void AddNewNode(BaseNode node, string category)
        {
            // An uncategorized node arriving first is held back; it is added only together with
            // the next node, so a lone uncategorized group is never shown.
            bool shouldAddNode = false;
            //In case the node is the only uncategorized node,
            //No need to present it, until the 2nd node will come.
            if (category == UncategorizedCategory)
            {
                // Held back only when the node list is empty and nothing is held yet.
                if (Nodes.Count == 0 && _uncategorizedNode == null)
                {
                    if (category == UncategorizedCategory)
                    {
                        _uncategorizedNode = node;
                        shouldAddNode = true;
                    }
                }
            }

            if (shouldAddNode == true)
            {
                return;
            }

            // Adds the held uncategorized node and the new one in one bulk operation, then clears
            // the hold.
            if (_uncategorizedNode != null)
            {
                Nodes.BeginBulkOperation();
                Nodes.Add(_uncategorizedNode);
                Nodes.Add(node);
                Nodes.EndBulkOperation();
                _uncategorizedNode = null;
            }
            else
            {
                Nodes.Add(node);
            }
        }

        /// <summary>
        /// Called when an item is being removed from the node. This method will be called only if the item is indeed part
        /// of the collection.
        /// </summary>
        /// <param name="oldItem">The old item</param>
        /// <returns>Returns whether the action completed successfully</returns>
        protected override bool OnRemoveItem(object oldItem)
        {
            string category = GetItemCategory(oldItem);
            if (string.IsNullOrWhiteSpace(category))
            {
                category = UncategorizedCategory;
            }

            // Runs only when the item's removal emptied its category.
            if (RemoveFromCategory(category, oldItem))
            {
                //Check if there is an only uncategorized node. Remove it, as we don't want to present it.
                for (int i = 0; i < Nodes.Count; i++)
                {
                    // Removes every child that cannot be opened; the index steps back after each
                    // removal so the next child is not skipped.
                    if (Nodes[i].CanBeOpened == false)
                    {
                        Nodes.RemoveAt(i);
                        i--;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the category did not exist, telling the caller a new child node
        /// is needed.
        /// </summary>
        private bool AddToCategory(string categoryName, object item)
        {
            //Create a category inside the collection
            bool addedChild = false;
            if (!_categories.ContainsKey(categoryName))
            {
                //Create the collection
                var categoryCollection = new ObservableCollection<object>();
                _categories.Add(categoryName, categoryCollection);
                addedChild = true;
            }
            //Add the item to the category
            _categories[categoryName].Add(item);

            return addedChild;
        }

        /// <summary>
        /// Returns true only when removing the item left the category empty, and then drops the
        /// category.
        /// </summary>
        private bool RemoveFromCategory(string categoryName, object item)
        {
            bool removedChild = false;
            if (_categories.ContainsKey(categoryName))
            {
                var categoryCollection = _categories[categoryName];
                categoryCollection.Remove(item);
                if (categoryCollection.Count == 0)
                {
                    //The category is empty.
                    _categories.Remove(categoryName);
                    removedChild = true;
                }
            }
            return removedChild;
        }

        /// <summary>
        /// Gets the category an item belongs to
        /// </summary>
        /// <param name="item">The item to check</param>
        /// <returns>The item's category</returns>
        protected virtual string GetItemCategory(object item)
        {
            //perform lazy initialization of the PropertyInfo - so we'll perform it only once.
            if (_propInfo == null)
            {
                // The property is looked up from the first item's type and reused, so every item
                // must expose a public instance property named by Category.
                _propInfo = item.GetType().GetProperty(Category, BindingFlags.Public | BindingFlags.Instance);
                if (_propInfo == null)
                {
                    throw new ArgumentException(String.Format("Failed to get property: {0} from type: {1}", Category, item.GetType().Name));
                }
            }

            object val = _propInfo.GetValue(item, null);

            if (val != null)
            {
                return val.ToString();
            }

            // A null property value puts the item in the uncategorized category.
            return UncategorizedCategory;
        }

        /// <summary>
        /// This method is called when a new category node needs to be created.
        /// </summary>
        /// <param name="newItem">The item that triggered this call</param>
        /// <param name="category">The item's category</param>
        /// <returns>The new category node</returns>
        protected virtual BaseNode OnAddCategoryItem(object newItem, string category)
        {
            return new BaseNode(ProjectId, this[category], this, category, Image);
        }
        #endregion // Methods
    }

    /// <summary>
    /// Represents a categorized node.
    /// </summary>
    public class ModelCategorizedCollectionNode : CategorizedCollectionNode
    {
        private readonly Type _modelType;

        /// <summary>
        /// An empty id keeps the base node's Id; an empty title is replaced by the plural name of
        /// the model type.
        /// </summary>
        public ModelCategorizedCollectionNode(Guid projectId, IList collection, BaseNode parent, Type modelType, string[] categories, string title = null, Guid id = new Guid())
            : base(projectId, collection, parent, title, categories, ModelTypeToImage.GetModelType(modelType.Name))
        {
            if (id != Guid.Empty)
            {
                Id = id;
            }
            IsCountVisible = true;
            _modelType = modelType;

            if (String.IsNullOrWhiteSpace(title))
            {
                Title = LocalizedName = global::ViewModels.ViewModelService.GetPluralName(modelType);
            }

            BuildItems();
        }

        private void BuildItems()
        {
            try
            {
                // Adds all existing items inside one bulk operation and sorts once at the end,
                // even if an item throws.
                Nodes.BeginBulkOperation();

                for (int i = 0; i < Collection.Count; i++)
                {
                    OnAddItem(Collection[i]);
                }
            }
            finally
            {
                SortNodes(null);
                Nodes.EndBulkOperation();
            }
        }

        protected override BaseNode OnAddCategoryItem(object newItem, string category)
        {
            // Nests one level per remaining field: fields A, B, C produce an A level whose nodes
            // group by B, then C, ending in ModelNode.
            if (CategoryFields.Count > 1)
            {
                var cf = CategoryFields.GetRange(1, CategoryFields.Count - 1).ToArray();
                return new ModelCategorizedCollectionNode(ProjectId, this[category], this, _modelType, cf, category);
            }
            else
            {
                return new ModelNode(ProjectId, this[category], this, _modelType, category);
            }
        }

        protected override string GetItemCategory(object item)
        {
            // Assumes every item is a Data.Models.Model.
            var model = item as Data.Models.Model;
            var field = model.GetFieldByName(Category);


            // Empty fields and non-single fields return null, which OnAddItem maps to the
            // uncategorized category.
            if (field.HasContent == false)
            {
                return null;
            }

            if (field is Data.Fields.ISingleField)
            {
                var val =((Data.Fields.ISingleField)field).Value;
                if (val != null)
                {
                    return val.ToString();
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        public override IEnumerable<IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
        {
            return Presentation.DataControllers.ModelsController.GetDataContents(Collection, _modelType, ProjectId, displayMethod);
        }
    }
}
