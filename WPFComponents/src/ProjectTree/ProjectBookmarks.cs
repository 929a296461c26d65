/*
 * Shows a bookmark model collection like any other model collection node, but drops any data
 * content named Highlights from what the models controller returns.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;

namespace WPFComponents.ProjectTree
{
    internal class ProjectBookmarks : ProjectModelCollection
    {
        public ProjectBookmarks(IModelCollection modelCollection) : base(modelCollection) { }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return ModelsController.GetDataContents(ModelCollection, displayMethod).Where(dc => dc.Name != "Highlights");
        }
    }
}
