/*
 * Declares nine columns for Node models: thumbnail, name, path, size, metadata, the created,
 * modified and accessed times, and a deleted column. Each column has a fixed width and a localized
 * caption, and only MetaData wraps its text.
 */
using Layouts;
using Layouts.ServiceProviders;
using Common.Resources;
using Presentation.DataBinding.Models.Layouts;
using Data.Files;
using Utils;

namespace Presentation.DataBinding.Models.Layouts
{
    /// <summary>
    /// The attribute binds this layout to the Node type from Data.Files.
    /// </summary>
    [TableLayout(typeof(Node))]
    internal class NodeTableLayout: AbstractTableLayout
    {
        public NodeTableLayout()
        {
            // Unlike the other layouts, no column here sets Type, so every column keeps
            // ColumnLayout's default type. Widths range from 50 for Size and Deleted to 200 for
            // Path and MetaData, and WordWrap lets long metadata run over several lines within
            // that width.
            Columns.AddRange(
                new ColumnLayout
                {
                    Name = "Thumbnail",
                    Width = 100,
                    Caption = ResourceService.GetString("DataFilesThumbnail")
                }, new ColumnLayout
                {
                    Name = "Name",
                    Width = 100,
                    Caption = ResourceService.GetString("DataFilesName")
                }, new ColumnLayout
                    {
                        Name = "Path",
                        Width = 200,
                        Caption = ResourceService.GetString("DataFilesPath")

                    }, new ColumnLayout
                        {
                            Name = "Size",
                            Width = 50,
                            Caption = ResourceService.GetString("DataFilesSize")
						}, new ColumnLayout
						{
							Name = "MetaData",
							Width = 200,
							Caption = ResourceService.GetString("GlobalMetaData"),
							WordWrap = true
                        }, new ColumnLayout
                        {
                            Name = "Created",
                            Width = 75,
                            Caption = ResourceService.GetString("DataFilesCreated")

                        }, new ColumnLayout
                        {
                            Name = "Modified",
                            Width = 75,
                            Caption = ResourceService.GetString("DataFilesModified")

                        }, new ColumnLayout
                        {
                            Name = "Accessed",
                            Width = 75,
                            Caption = ResourceService.GetString("DataFilesAccessed")

                        }, new ColumnLayout
                        {
                            Name = "Deleted",
                            Width = 50,
                            Caption = ResourceService.GetString("DataFilesDeleted")
                        });
        }
    }
}
