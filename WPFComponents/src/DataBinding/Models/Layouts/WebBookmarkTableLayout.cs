/*
 * Lays out WebBookmark records as six text columns: title, URL, last visit, visit count, path and
 * timestamp. Captions come from the resources, and the LastVisited and VisitCount columns reuse
 * the VisitedPage keys, so their headers match the visited-page table.
 */
using System.Windows;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a WebBookmark in a tableview.
    /// </summary>
    [TableLayout(typeof(WebBookmark))]
    internal class WebBookmarkTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WebBookmarkTableLayout" /> class.
        /// </summary>
        public WebBookmarkTableLayout() 
        {
            // Path is the only column without a width; the other five are 150, 300, 160, 80 and
            // 160.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                {
                    // Unlike in the visited-page layout, Title and Url are text columns here, and
                    // Url uses its own WebBookmarkUrl key.
                    Name = "Title", Caption = Common.Resources.ResourceService.GetString("GlobalTitle"), Type = ColumnType.Text, Width = 150
                },
                new ColumnLayout
                {
                    Name = "Url", Caption = Common.Resources.ResourceService.GetString("WebBookmarkUrl"), Type = ColumnType.Text, Width = 300
                },
                new ColumnLayout
                {
                    Name = "LastVisited", Caption = Common.Resources.ResourceService.GetString("VisitedPageLastVisited"), Type = ColumnType.Text, Width = 160
                },
                new ColumnLayout
                {
                    Name = "VisitCount", Caption = Common.Resources.ResourceService.GetString("VisitedPageVisitCount"), Type = ColumnType.Text, Width = 80
                },
                new ColumnLayout
                {
                    Name = "Path", Caption = Common.Resources.ResourceService.GetString("GlobalPath"), Type = ColumnType.Text
                },
                new ColumnLayout
                {
                    Name = "TimeStamp", Caption = Common.Resources.ResourceService.GetString("GlobalTimestamp"), Type = ColumnType.Text, Width = 160
                },
            });
        }

        #endregion
    }
}
