using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Interfaces.Data;

namespace WPFComponents.ViewModels.Tree
{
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
            : base(projectId, collection, parent, title, categories, ModelTypeToImage.GetSmallIconUri(modelType.Name))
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

        public Type ModelType
        {
            get { return _modelType; }
        }

        private void BuildItems()
        {
            try
            {
                // Adds all existing items inside one bulk operation, which ends even if an item
                // throws; the nodes are kept sorted as they are added.
                Nodes.BeginBulkOperation();

                for (int i = 0; i < Collection.Count; i++)
                {
                    OnAddItem(Collection[i]);
                }
            }
            finally
            {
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
            return WPFComponents.DataControllers.ModelsController.GetDataContents(Collection, _modelType, ProjectId, displayMethod);
        }
    }
}
