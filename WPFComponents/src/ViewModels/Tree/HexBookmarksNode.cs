/*
 * Bookmarks node listing the project's HexBookmark model collection, with its data contents taken
 * from ModelsController.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;

namespace WPFComponents.ViewModels.Tree
{
    public class HexBookmarksNode : CollectionNode
    {
        public HexBookmarksNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project.DataStore.Models[typeof(HexBookmark)], parent, ResourceService.GetString("HexBookmarks"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/hexbookmark_32.png")
        {
            NodeCategory = TreeNodeCategories.Bookmarks;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Drops any content whose Name is exactly "Highlights" from what the controller
            // returns.
            return ModelsController.GetDataContents(Collection as Data.Store.IModelCollection, displayMethod).Where(dc => dc.Name != "Highlights");
        }
    }
}
