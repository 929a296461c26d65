/*
 * Builds the column list and rows of an Excel worksheet that lists exported file nodes, one row
 * per node. GetColumns and the private row builder must stay in step, because each row is filled
 * cell by cell in the same order as the columns. GetRows walks the exported nodes lazily and hands
 * each one to AddDataFileRow, which fills file-system, name, size, path, metadata, tags, hashes,
 * timestamps, deleted state and bookmark cells. MetadataToString flattens a node's metadata into
 * one multi-line cell text and returns rich-text ranges that bold group headings and field names.
 */
namespace Reports.NewExcelReport.Worksheets
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using BitDefenderWrapper;

    using Common.Resources;

    using Data.Core;

    using ReportBase;

    using Reports.NewExcelReport.Infra;

    using Services.Logger;

    /// <summary>
    /// Static helpers shared by file-listing sheets; the class keeps no state, so every call works
    /// only on its arguments.
    /// </summary>
    public class AbstractDataFilesSheet
    {
        /// <summary>
        /// The optional row-count column appears only when mediaTag equals "Database", while the
        /// row builder adds its row-count cell when the node's own tags contain "Database", so
        /// cells line up with headers only when the caller's mediaTag agrees with how the nodes are
        /// tagged.
        /// </summary>
        public static IEnumerable<IModelColumn> GetColumns(string mediaTag = null)
        {
            yield return new StringColumn(ResourceService.GetString("GlobalFileSystem"));
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            if (mediaTag == "Database")
            {
                yield return new StringColumn(ResourceService.GetString("DatabaseRowCount_D"));
            }

            // Size through the bookmark note match the fifteen cells passed in one AddCells call
            // in AddDataFileRow, in the same order.
            yield return new NumericColumn(ResourceService.GetString("PresentationDataBindingDataFilesSize"));
            yield return new StringColumn(ResourceService.GetString("GlobalPath"));
            yield return new BigStringColumn(ResourceService.GetString("GlobalMetaData"));
            yield return new StringColumn(ResourceService.GetString("GlobalTags"));
            yield return new StringColumn("MD5");
            yield return new StringColumn("SHA256");

            // Each timestamp takes two columns, a date column and a time column, and both are
            // filled from the same node time.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"), ResourceService.GetString("GlobalTime")));

            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"), ResourceService.GetString("GlobalTime")));

            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalAccessed"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalAccessed"), ResourceService.GetString("GlobalTime")));

            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));

            // Filled with the source-model count text; infected nodes get two more cells after
            // this one, malware information and malware type, which have no header here.
            yield return new StringColumn(ResourceService.GetString("GlobalAdditionalFileInfo"));
        }

        /// <summary>
        /// Enumeration is deferred, so nodes are read only as the sheet pulls rows; a null sequence
        /// yields no rows, and nodes without a Node are skipped.
        /// </summary>
        public static IEnumerable<ModelRow> GetRows(IEnumerable<ExportedNode> activeNodes, bool showFullDeletedState = false)
        {
            if (activeNodes != null)
            {
                foreach (var exportedNode in activeNodes)
                {
                    var row = AddDataFileRow(exportedNode, showFullDeletedState);
                    if (row != null)
                    {
                        yield return row;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null when the exported node has no Node, which GetRows treats as "skip this
        /// entry".
        /// </summary>
        private static ModelRow AddDataFileRow(ExportedNode i, bool showFullDeletedState)
        {
            if (i.Node == null)
            {
                return null;
            }

            // Tags are joined with ", ", so tags A and B become "A, B"; a null tag list gives an
            // empty cell.
            var tags = i.Node.Tags != null
                           ? string.Join(", ", i.Node.Tags.ToArray())
                           : "";
            
            var row = new ModelRow(i.Node);

            // Stays null when there is no metadata, so the metadata cell then carries no rich-text
            // styles.
            List<CellRichTextStyle> styles = null;
            var metadata = i.Node.MetaData != null ? MetadataToString(i.Node.MetaData, out styles) : "";

            // Infected nodes are a subtype carrying malware details; this cast decides both how
            // the name cell is built and whether the two malware cells are appended.
            var infectedNode = i as InfectedExportedNode;

            row.AddCell(new StringCellValue(i.Node.FileSystem != null ? ((Data.Files.Node)i.Node.FileSystem).Name ?? "" : ""));
            if (infectedNode == null)
            {
                // Normal nodes link their name to the saved export path; infected nodes get plain
                // text instead of a link.
                row.AddCell(new HyperlinkCellValue(i.Node.Name ?? "", i.SavedPath ?? ""));
            }
            else
            {
                row.AddCell(new StringCellValue(i.Node.Name ?? ""));
            }

            // The row count comes from the exported node's MetaData, not from Node.MetaData, and a
            // missing "Row count" field gives an empty cell so the column still has a value.
            if (i.Node.Tags != null && i.Node.Tags.Contains("Database"))
            {
                var rowCount = i.MetaData.Get("Row count");
                row.AddCell(new StringCellValue(rowCount == null ? string.Empty : rowCount.Value));
            }

            var hasModelLinks = i.Node.SourceModels != null && i.Node.SourceModels.Count > 0;
            // For a node with 3 source models this gives the localized plural label followed by ":
            // 3"; with none the cell is empty.
            var linksString = hasModelLinks ? string.Format("{0}: {1}", ResourceService.GetString("DataModelsAttachmentPlural"), i.Node.SourceModels.Count) : string.Empty;

            row.AddCells(
                    new NumericCellValue(i.Node.Size),
                    new StringCellValue(i.Node.AbsolutePath ?? ""),
                    new StringCellValue(metadata) { TextStyles = styles },
                    new StringCellValue(tags),
                    new StringCellValue(i.MD5Hash ?? ""),
                    new StringCellValue(i.SHA256Hash ?? ""),
                    new RealDateTimeCellValue(i.Node.ModifyTime),
                    new UtcCellValue(i.Node.ModifyTime),
                    new RealDateTimeCellValue(i.Node.CreationTime),
                    new UtcCellValue(i.Node.CreationTime),
                    new RealDateTimeCellValue(i.Node.AccessTime),
                    new UtcCellValue(i.Node.AccessTime),
                    new DeletedStateCellValue(i.Node.Deleted, showFullDeletedState),
                    new EntityBookmarkInfoCellValue(i.Node),
                    new StringCellValue(linksString)
                );

            if (infectedNode != null)
            {
                // Adds the malware information cell, then the malware type cell below.
                row.AddCells(new StringCellValue(infectedNode.InfectedNode.MalwareInformation.Information));
                try
                {
                    row.AddCells(new StringCellValue(MalwareTypeToStringConverter.MalwareTypeToString(infectedNode.InfectedNode.MalwareInformation.Type)));
                }
                catch (System.Exception e)
                {
                    // A failed type conversion is logged and replaced by an empty cell, so the row
                    // keeps the same number of cells.
                    ServiceLog.Error(e);
                    row.AddCells(new StringCellValue(""));
                }
            }

            return row;
        }

        /// <summary>
        /// Lines have the form "Name:Value" under an optional group heading, and each style records
        /// a start offset and length in the returned text. On any exception the error is logged and
        /// an empty string is returned, while styles keeps whatever entries were added before the
        /// failure.
        /// </summary>
        public static string MetadataToString(IEnumerable<MetaDataField> metaData, out List<CellRichTextStyle> styles)
        {
            styles = new List<CellRichTextStyle>();
            try
            {
                var sb = new StringBuilder();
                var fields = metaData.GroupBy(item => item.LocalizedGroup);
                // Offset in the built text where the next line begins; it is reset to the
                // builder's length after each appended line so style ranges point at the right
                // characters.
                int position = 0;

                var groupNameStyle = new Aspose.Cells.Style { Font = { IsBold = true, Underline = Aspose.Cells.FontUnderlineType.Single } };
                var metaDataNameStyle = new Aspose.Cells.Style { Font = { IsBold = true } };
                var metaDataValueStyle = new Aspose.Cells.Style { Font = { IsBold = false } };
                
                // Null group keys sort as an empty string, so ungrouped fields come first and get
                // no heading line.
                foreach (var metafields in fields.OrderBy(s => s.Key ?? string.Empty))
                {
                    if (metafields.Key != null)
                    {
                        sb.AppendLine(metafields.Key);
                        // Example with a two-character newline: heading "GPS" gets range 0 to 3,
                        // and the next line starts at offset 5.
                        styles.Add(new CellRichTextStyle { StartPosition = position, Length = metafields.Key.Length, Style = groupNameStyle });

                        position = sb.Length;
                    }

                    foreach (var metadata in metafields)
                    {
                        // "Row count" is left out here because AddDataFileRow shows it in its own
                        // column.
                        if (metadata.Name != "Row count")
                        {
                            styles.Add(new CellRichTextStyle { StartPosition = position, Length = metadata.Name.Length, Style = metaDataNameStyle });
                            // The value range starts one character past the name to skip the ':';
                            // continuing the example, name "Lat" gets offset 5, length 3, and
                            // value "1.5" gets offset 9, length 3.
                            styles.Add(new CellRichTextStyle { StartPosition = position + metadata.Name.Length + 1, Length = metadata.Value.Length, Style = metaDataValueStyle });

                            sb.AppendLine(metadata.Name + ':' + metadata.Value);
                            position = sb.Length;
                        }
                    }
                }
                return sb.ToString();
            }
            catch (System.Exception e)
            {
                ServiceLog.Error(e);
            }
            return string.Empty;
        }
    }
}
