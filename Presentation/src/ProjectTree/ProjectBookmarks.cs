using System.Linq;
using Data.Store;
using Infrastructure.Interfaces.Data;
using Presentation.DataControllers;

namespace Presentation.ProjectTree
{
	/// <summary>
	/// A node in the ProjectTree that holds the bookmarks of a model collection, without its highlights.
	/// </summary>
	class ProjectBookmarks : ProjectModelCollection
	{
		#region Constructors

		public ProjectBookmarks(IModelCollection modelCollection) : base(modelCollection) {}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns this project node's data contents with the given display method.
		/// </summary>
		/// <param name="displayMethod">The display method for the project node's data contents</param>
		/// <returns>This project node's data contents</returns>
		public override System.Collections.Generic.IEnumerable<IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
		{
			// Highlights are left out by matching the content name exactly, so renaming the
			// "Highlights" content would make them show up under bookmarks again.
			return ModelsController.GetDataContents(ModelCollection, displayMethod).Where(dc => dc.Name != "Highlights");
		}

		#endregion
	}
}
