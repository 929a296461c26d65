/*
 * Tree collection node over the project's HexBookmark models, labelled with the plural model name
 * and a star icon, and placed in the bookmarks category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Infrastructure;
using Presentation.DataControllers;
using Common.Resources;
using Infrastructure.Interfaces.Tree;
using Infrastructure.Interfaces.Data;
using Data;
using Data.Models;
using Data.Store;
using ViewModels;

namespace Presentation.ViewModels.Tree
{
  public class BookmarksNode : CollectionNode
  {
    #region Constructors

    public BookmarksNode(ProjectState project, BaseNode parent) : base(project.Guid, project.DataStore.Models[typeof(HexBookmark)], parent, ViewModelService.GetPluralName(typeof(HexBookmark)), "pack://application:,,,/Presentation;component/Resources/Images/Tree/Star.png")
    {
      // Set node category
      NodeCategory = TreeNodeCategories.Bookmarks;
    }

    #endregion

    #region Overridden Methods

    public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
    {
      // Lists the data contents the models controller gives for the bookmark collection and
      // display method, leaving out any whose Name is exactly "Highlights"; the comparison is
      // case-sensitive.
      return ModelsController.GetDataContents(this.Collection as IModelCollection, displayMethod).Where(dc => (dc.Name != "Highlights"));
    }

    #endregion
  }
}
