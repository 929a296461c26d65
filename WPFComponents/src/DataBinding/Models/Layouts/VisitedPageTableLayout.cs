/*
 * Sets up the columns for VisitedPage records: title, URL, last visit time and visit count, with
 * captions read from the resources.
 */
using System.Windows;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a VisitedPage in a tableview.
    /// </summary>
    [TableLayout(typeof(VisitedPage))]
    internal class VisitedPageTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VisitedPageTableLayout" /> class.
        /// </summary>
        public VisitedPageTableLayout()
        {
            // Title and Url are declared as image columns and the other two as text columns, with
            // widths of 150, 250, 160 and 80.
            Columns.AddRange(new []
			{
                new ColumnLayout
                {
					// All four captions use keys that start with VisitedPage, and
					// WebBookmarkTableLayout reuses two of them.
					Name = "Title", Caption = Common.Resources.ResourceService.GetString("VisitedPageTitle"), Type = ColumnType.Image, Width = 150
                },
                new ColumnLayout
                {
					Name = "Url", Caption = Common.Resources.ResourceService.GetString("VisitedPageUrl"), Type = ColumnType.Image, Width = 250
                },
                new ColumnLayout 
                {
					Name = "LastVisited", Caption = Common.Resources.ResourceService.GetString("VisitedPageLastVisited"), Type = ColumnType.Text, Width = 160
                },
                new ColumnLayout 
                {
					Name = "VisitCount", Caption = Common.Resources.ResourceService.GetString("VisitedPageVisitCount"), Type = ColumnType.Text, Width = 80
				},
			});
		}

        #endregion
    }
}
