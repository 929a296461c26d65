using System;
using System.Collections;
using System.Collections.Generic;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// The node of one kind of model: it shows how many there are and opens their table. An
    /// empty id keeps the base node's Id; an empty title is the plural name of the model type.
    /// </summary>
    public class ModelNode : CollectionNode
    {
        public ModelNode(Guid projectId, IList collection, BaseNode parent, Type modelType, string title = null, Guid id = new Guid())
            : base(projectId, collection, parent, title, ModelTypeToImage.GetSmallIconUri(modelType.Name))
        {
            if (id != Guid.Empty)
            {
                Id = id;
            }
            ModelType = modelType;

            if (String.IsNullOrWhiteSpace(title))
            {
                Title = LocalizedName = global::ViewModels.ViewModelService.GetPluralName(modelType);
            }
        }

        public Type ModelType { get; private set; }

        public override IEnumerable<IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
        {
            return ModelsController.GetDataContents(Collection, ModelType, ProjectId, displayMethod);
        }
    }
}
