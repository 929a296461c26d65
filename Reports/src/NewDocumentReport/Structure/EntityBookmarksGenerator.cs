/*
 * Builds the entity bookmark chapter of a structure report. ExtractData picks the first active
 * bookmark group from the report set. GenerateInternal walks the groups and emits, for each
 * bookmark, a one-row table followed by details of the bookmarked entity, with spacers between
 * entries. Page and bookmark bookkeeping goes to the shared PageRepo singleton, whose
 * CurrentPageIndex advances after every group. GetOwnerEntityInfo renders the owner either as a
 * model table without its counter column or as a data-file table for a node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Resources;
using Data;
using Data.Files;
using Data.Models;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Structure.ModelTables;
using ReportBase;
using ReportBase.ReportSet;
using Services;
using TableHeader = Reports.NewDocumentReport.Elements.Tables.Header;
using Services.Logger;
using Reports.NewDocumentReport.Utils;

namespace Reports.NewDocumentReport.Structure
{
    /// <summary>
    ///     Represents Entity Bookmark report chapter generator for Structure reports
    /// </summary>
    internal class EntityBookmarksGenerator : Generator<EntityBookmark>
    {
        /// <summary>
        /// Resolved once per type. It serves as the caption text and, through PrepareTableId, as
        /// the caption id.
        /// </summary>
        private static readonly String Title = ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks");
        /// <summary>
        /// When true, the GoTo column is left out of every bookmark row.
        /// </summary>
        private readonly Boolean _isSingleReport;

        public Int32 PageIndex { get; set; }

        public EntityBookmarksGenerator(Boolean isSingleReport = false)
        {
            _isSingleReport = isSingleReport;
        }

        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            // Yields exactly one item. That item is null when no active bookmark group exists, and
            // GenerateInternal tolerates it.
            yield return report.Set.ActiveGroups.OfType<SetGroup<EntityBookmark>>().FirstOrDefault();
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            IEnumerable<ISetGroup> setGroups = SplitSetGroups(documentReport);
            if (setGroups != null)
            {
                List<ISetGroup> setGroupList = new List<ISetGroup>(setGroups);
                // If every entry is null, the chapter only logs and yields nothing, leaving the
                // page index untouched.
                if (!setGroupList.Any(g => g != null))
                {
                    ServiceLog.Info("Structure generation: Bookmarks table - no data");
                    yield break;
                }

                // Null groups count as zero, so groups of 3 and 2 give a caption total of 5.
                Int32 total = setGroupList.Sum(n => n == null ? 0 : n.Count);
                Int32 startIndex = 0;
                // Only an HTML report with SplitHtml set opens a new page first; other report
                // types never do.
                Boolean needNewPage = documentReport is HTMLReport ? ((HTMLReport)documentReport).SplitHtml : false;
                if (needNewPage && !documentReport.IsSingleReport)
                {
                    PageRepo.Instance.CurrentPageIndex++;
                }
                // The foreach casts each entry to SetGroup<EntityBookmark>, so non-null entries
                // must be of that type.
                foreach (SetGroup<EntityBookmark> group in setGroupList)
                {
                    if (group == null)
                    {
                        continue;
                    }
                    // The page key is the group name lowercased with spaces turned into
                    // underscores, so "Saved Items" becomes "saved_items".
                    PageRepo.Instance.Add(group.Name.ToLower().Replace(" ", "_"), typeof(EntityBookmark).Name);
                    ServiceLog.Info("Structure generation: AnaliticsActivityOther ({0})", group.Count);
                    IEnumerable<IElement> table = GetEntityBookmarkTable(group, documentReport, startIndex, total);
                    // Bookmark ids from the table are registered before any of its elements are
                    // yielded.
                    PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(table));
                    foreach (IElement element in table)
                    {
                        // Each element is stamped with the current page index as it passes to the
                        // caller.
                        PageRepo.Instance.SetPageIndexToElement(element);
                        yield return element;
                    }
                    // Numbering carries across groups: after a group of 3, the next group's
                    // counter base is 3.
                    startIndex += group.Count;
                    // Every processed group closes its page, so the next group lands on a new page
                    // index.
                    PageRepo.Instance.CurrentPageIndex++;
                }
            }
        }

        /// <summary>
        /// Gets the entity bookmark elements.
        /// </summary>
        /// <param name="group">The group of entity bookmark.</param>
        /// <param name="report">The document report.</param>
        /// <param name="startIndex">The index to start instead of counter.</param>
        /// <param name="total">The total number of items.</param>
        /// <returns>The table of entity bookmark.</returns>
        private IEnumerable<IElement> GetEntityBookmarkTable(IEnumerable<EntityBookmark> group, StructureDocumentReport report, Int32 startIndex = 0, Int32 total = 0)
        {
            // The count decides where spacers go, and stands in for the caption number when no
            // positive total is given.
            Int32 count = group.Count();

            yield return new Caption(Title, total > 0 ? total : count) { Id = PrepareTableId(Title) };

            // Only the first bookmark's table shows headers. The flag flips to true once that
            // table is built, so later rows follow without headers.
            Boolean noHeaders = false;
            Boolean IncludeTranslations = report.Set.IncludeTranslations;
            Int32 localCount = 0;
            foreach (EntityBookmark entityBookmark in group)
            {
                // Columns are rebuilt for each bookmark because CounterColumn takes the current
                // startIndex, which grows every iteration. The type cell carries the id "entity_"
                // plus BookmarkId. The Modified cell is blank when the date is null or equals
                // DateTime.MinValue.
                List<ITableColumn> columns = new List<ITableColumn>
                    {
                        new CounterColumn(startIndex)
                        {
                            IsBold = true
                        },
                        new TableColumn<EntityBookmark, Strong>(ResourceService.GetString("GlobalType"), d => new Strong(d.EntityTypeName){ Id = "entity_" + d.BookmarkId }),
                        new TableColumn<EntityBookmark, Strong>(ResourceService.GetString("GlobalName"), d => new Strong(d.Name)),
                        new TableColumn<EntityBookmark, Strong>(ResourceService.GetString("GlobalDescription"), d => new Strong(d.Description), 0),
                        new TableColumn<EntityBookmark, Strong>(ResourceService.GetString("GlobalCreated"), d => new Strong(d.CreationDate == null ? "" : d.CreationDate.ToString())),
                        new TableColumn<EntityBookmark, Strong>(ResourceService.GetString("GlobalModified"), d => new Strong(d.LastModifiedDate == null || d.LastModifiedDate.Value.DateTime == DateTime.MinValue ? "" : d.LastModifiedDate.ToString()))
                    };

                if (!_isSingleReport)
                {
                    columns.Add(new GoToColumn());
                }

                Table<EntityBookmark> table = new Table<EntityBookmark>(columns.ToArray())
                {
                    NoHeaders = noHeaders,
                    IncludeTranslations = IncludeTranslations
                };
                noHeaders = true;

                // Each table holds exactly one bookmark, so its owner details can follow directly
                // below it.
                yield return table.Generate(new[] { entityBookmark }, true);

                IEnumerable<IElement> infoElements = GetOwnerEntityInfo(entityBookmark.Entity, report);
                foreach (IElement element in infoElements)
                {
                    yield return element;
                }

                // Spacers go only between entries: with 3 bookmarks, they follow the first and
                // second but not the last.
                if (localCount < count - 1)
                {
                    // A headerless one-column table whose single cell is a space of size 5, acting
                    // as a vertical gap.
                    var spacer = new TableElement
                    {
                        NoHeaders = true,
                        Headers =
                            {
                                new TableHeader(StringElement.Empty)
                            }
                    };
                    spacer.Add(new Row(new[]
                        {
                            new StringElement(" ")
                            {
                                Size = 5
                            }
                        }));
                    yield return spacer;
                }
                // startIndex feeds the next row's counter, and localCount tracks the position
                // within this group for the spacer check.
                startIndex++;
                localCount++;
            }
        }

        /// <summary>
        /// Prepares the table id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The id.</returns>
        private static String PrepareTableId(String id)
        {
            // Lowercases the text and turns spaces into hyphens, so "A B" becomes "a-b".
            return id.ToLower().Replace(" ", "-");
        }

        /// <summary>
        /// Gets the node info.
        /// </summary>
        /// <param name="entity">The node.</param>
        /// <param name="report">The report.</param>
        /// <returns>The elements.</returns>
        private static IEnumerable<IElement> GetOwnerEntityInfo(IIdentifiable entity, StructureDocumentReport report)
        {
            // GetType is called directly, so entity must be non-null.
            Type entityType = entity.GetType();
            if (typeof(Model).IsAssignableFrom(entityType))
            {
                // for models
                IModelTable table = ModelTablesGenerator.GetModelTable(entityType, report);
                // A model type without a model table contributes nothing.
                if (table == null)
                {
                    yield break;
                }

                // remove counter
                var noCounters = (from column in table.GetColumns(String.Empty) where !(column is CounterColumn) select column).ToArray();

                Model model = (Model)entity;
                Table<Model> modelTable = new Table<Model>(noCounters) { IncludeTranslations = report.Set.IncludeTranslations};
                modelTable.IsRegularHeader = true;
                yield return modelTable.Generate(new[] { model }, false);
                yield break;
            }

            // get node info
            Node node = entity as Node;
            // Entities that are neither a Model nor a Node produce no elements.
            if (node != null)
            {
                // Only the node's first tag is used, both for the group lookup and for the file
                // layout.
                String nodeTag = node.Tags == null ? null : node.Tags.FirstOrDefault();

                TaggedNodeGroup group;
                ExportedNode exportedNode;
                // A single report wraps the node directly. Otherwise the node must first be
                // matched to an active tagged group by first tag, then found inside it by Id. If
                // either lookup fails, no elements are produced.
                if (report.IsSingleReport)
                {
                    exportedNode = new ExportedNode(node);
                }
                else
                {
                    group = report.Set.ActiveTaggedNodeGroups.FirstOrDefault(g => g.FirstOrDefault(n => n.Tags.FirstOrDefault() == nodeTag) != null);
                    if (group == null)
                    {
                        yield break;
                    }
                    exportedNode = group.FirstOrDefault(n => n.Node.Id == node.Id);
                }
                if (exportedNode == null)
                {
                    yield break;
                }

                // The tag "Image_CARVED" enables text and counts as an image; "Image" and "Video"
                // count as images without text.
                Boolean includeText = nodeTag == "Image_CARVED";
                Boolean isImage = nodeTag == "Image" || nodeTag == "Video" || includeText;

                DataFilesGenerator dataFilesGenerator = new DataFilesGenerator(includeText);
                // Only the first element of the data-file output is kept. If it is not a
                // TableElement, nothing is yielded.
                TableElement dataFilesTableElement = dataFilesGenerator.GetDataFilesTable(new SetGroup<ExportedNode>(new[] { exportedNode }), report, isImage, 0, 0, true, true, true).FirstOrDefault() as TableElement;
                if (dataFilesTableElement == null)
                {
                    yield break;
                }
                yield return dataFilesTableElement;
            }
        }
    }
}
