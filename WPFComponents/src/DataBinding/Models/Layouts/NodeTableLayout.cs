/*
 * Lists the columns for Node records from Data.Files: thumbnail, name, path, size, metadata, and
 * the created, modified, accessed and deleted values. None of these columns sets a Type, so each
 * one keeps whatever type a new ColumnLayout starts with. Every column does set a width and a
 * caption taken from the resources.
 */
using System.Windows;
using Data.Files;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a Node in a tableview.
    /// </summary>
    [TableLayout(typeof(Node))]
    internal class NodeTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeTableLayout" /> class.
        /// </summary>
        public NodeTableLayout()
        {
            // Widths run from 50 for Size and Deleted up to 200 for Path and MetaData. The nine
            // columns total 925 (100 + 100 + 200 + 50 + 200 + 75 + 75 + 75 + 50).
            Columns.AddRange(new []
            {
                new ColumnLayout
                {
                    // Only the MetaData column sets WordWrap; the row height is not changed here,
                    // so wrapped metadata uses the base row height.
                    Name = "Thumbnail", Width = 100, Caption = Common.Resources.ResourceService.GetString("DataFilesThumbnail")
                },
                new ColumnLayout
                {
                    Name = "Name", Width = 100, Caption = Common.Resources.ResourceService.GetString("DataFilesName")
                },
                new ColumnLayout 
                {
                    Name = "Path", Width = 200, Caption = Common.Resources.ResourceService.GetString("DataFilesPath")
                },
                new ColumnLayout
                {
                    Name = "Size", Width = 50, Caption = Common.Resources.ResourceService.GetString("DataFilesSize")
                },
                new ColumnLayout 
                {
                    Name = "MetaData", Width = 200, Caption = Common.Resources.ResourceService.GetString("GlobalMetaData"), WordWrap = true 
                },
                new ColumnLayout 
                {
                    Name = "Created", Width = 75, Caption = Common.Resources.ResourceService.GetString("DataFilesCreated")
                },
                new ColumnLayout 
                {
                    Name = "Modified", Width = 75, Caption = Common.Resources.ResourceService.GetString("DataFilesModified")
                },
                new ColumnLayout
                {
                    Name = "Accessed", Width = 75, Caption = Common.Resources.ResourceService.GetString("DataFilesAccessed")
                },
                new ColumnLayout
                {
                    Name = "Deleted", Width = 50, Caption = Common.Resources.ResourceService.GetString("DataFilesDeleted")
                },
            });
        }

        #endregion
    }
}
