/*
 * Shows tree-view data in its view: a Set request carrying ITreeviewData binds that data to the
 * view content and marks the content as set.
 */
using System.ComponentModel.Composition;
using Common.Resources;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Navigation;
using Logic.QueryParsing.Search;
using Presentation.Core;
using WPFComponents.WPFTreeView;

namespace Presentation.DataDisplay.TreeViews
{
	[DataDisplayer( typeof ( TreeViewFolderDisplayViewContent ), 4, "WPFTreeView" )]
	internal class TreeViewFolderDisplayController : AbstractController<TreeViewFolderDisplayViewContent>, IDataDisplayer
	{
		#region Implementation of IDataDisplayer

		/// <summary>
		/// Other display methods, and data that is not ITreeviewData, are ignored and leave
		/// ContentSet unchanged.
		/// </summary>
		public void Display( IDataContent dataContent, DisplayMethod displayMethod )
		{
			switch ( displayMethod )
			{
				case DisplayMethod.Set:
					var model = dataContent.Data as ITreeviewData;
					if ( model != null )
					{
						ViewContent.Bind( model );
						ContentSet = true;
					}
					break;
			}
		}

		/// <summary>
		/// Only set to true, in Display, and never cleared in this class.
		/// </summary>
		public bool ContentSet { get; private set; }

		#endregion
	}
}
