/*
 * Builds the table-of-contents section of a document report: a caption and a table with one row
 * per model type, data-file group, carved-file group, manual evidence type, infected-file set,
 * analytics group and entity bookmark group. GenerateInternal drives the whole pass and calls the
 * Add* helpers in a fixed order, each of which appends rows to the one shared TableElement. Every
 * row starts with a header cell that links to an internal reference id. Next comes a grid with the
 * included count, plus the deleted count in red when it is above zero. A total column is added
 * only when ShowNonIncludedItems is set. Categorized model types also get indented sub-rows,
 * produced by walking a GroupTree recursively.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common.Resources;
using Data;
using Data.Analytics;
using Data.Files;
using Data.Models;
using Data.Store;
using ReportBase;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using ViewModels;

namespace Reports.NewDocumentReport.Structure
{
    class TableOfContentGenerator : Generator<string>
    {
        /// <summary>
        /// Resolved once when the type loads. The data-file and carved-file titles serve both as
        /// row captions and as the id prefix in GetNodeToc.
        /// </summary>
        private static readonly string CarvedFilesTitle = ResourceService.GetString("ReportsDocumentReportDocumentReportCarvedFiles");
        private static readonly string DataFilesTitle = ResourceService.GetString("ReportsDocumentReportDocumentReportDataFiles");
        private static readonly string InfectedFilesTitle = ResourceService.GetString("MalwareScannerInfectedFiles");
        private static readonly string EntityBookmarksTitle = ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks");
        
        /// <summary>
        /// Per-instance flag, so model icons are registered in IconRepo only on the first
        /// generation by this generator.
        /// </summary>
        private bool _initiated;

        public TableOfContentGenerator()
        {
            _initiated = false;
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            // GenerateInternal is an iterator, so this block runs only when the result is
            // enumerated, not when the method is called.
            if(!_initiated)
            {
                foreach (var type in documentReport.Set.AllModelGroups.Select(i => i.Type))
                {
                    // TimeLineModel uses the report's own timeline resource; other types use their
                    // view-model icon. Icons are keyed by the type GUID string, which
                    // AddNonCategorizedModelsToToc later passes as the icon id.
                    var smallClassIcon = type == typeof (TimeLineModel) ? ReportBase.ReportResource.timeline : ViewModelService.GetSmallClassIcon(type);
                    // Types with no small icon are not registered.
                    if(smallClassIcon != null)
                    {
                        IconRepo.Instance.Add(new Reports.NewDocumentReport.Elements.Icon(type.GUID.ToString(), smallClassIcon));
                    }
                }
                _initiated = true;
            }

            // When the set has neither groups nor tagged nodes, nothing is yielded at all,
            // including the manual evidence, infected, analytics and bookmark rows.
            if(documentReport.Set.Groups.Any() || documentReport.Set.AllTaggedNodes.Any())
            {
                yield return new Caption(ResourceService.GetString("ReportsDocumentReportDocumentReportContents"));
                var table = new TableElement
                                {
                                    AlternateRowColors = false
                                };
                // Headers and rows must agree on column count: GetHeaders and GetTocRow both add
                // the third column under the same ShowNonIncludedItems condition.
                table.Headers.AddRange(GetHeaders(documentReport));
                foreach (var modelsWithCategory in documentReport.ModelsWithCategories)
                {
                    // Within each category, model types are listed alphabetically by their group
                    // name.
                    foreach (var model in modelsWithCategory.OrderBy(i => i.Name))
                    {
                        AddModelToToc(model.Type, table, documentReport);
                    }
                }
                
                // Regular data-file rows are emitted before carved-file rows.
                AddDataFilesToToc(table, documentReport, false);
                AddDataFilesToToc(table, documentReport, true);
                AddManualEvidenceToToc(table, documentReport);
                // Infected-file rows are considered only when the project's data store has scanned
                // file systems.
                if (documentReport.Set.Project.DataStore.ScannedFileSystems.Any())
                {
                    AddInfectedFilesToToc(table, documentReport);
                }
                AddAnalyticsActivityGroups(table, documentReport);
                AddEntityBookmarksGroup(table, documentReport);
                yield return table;
            }
        }

        private static void AddEntityBookmarksGroup(TableElement table, StructureDocumentReport documentReport)
        {
            // Only the first EntityBookmark group is shown, and its deleted counts are always
            // zero.
            var bookmarksGroup = documentReport.Set.ActiveGroups.FirstOrDefault(g => g.Type == typeof (EntityBookmark));
            if(bookmarksGroup != null)
            {
                var element = GetTocHeaderElement(EntityBookmarksTitle, "star");
                table.Add(GetTocRow(element, 0, bookmarksGroup.Count, bookmarksGroup.Total, 0, documentReport));
            }
        }

        private static void AddAnalyticsActivityGroups(TableElement table, StructureDocumentReport documentReport)
        {
            // Picks every active group whose type implements IAnalyticsType, including subclasses.
            var analyticsGroups = documentReport.Set.ActiveGroups.Where(g => typeof (IAnalyticsType).IsAssignableFrom(g.Type));
            foreach (var group in analyticsGroups)
            {
                string iconId;
                string title;
                // Matches on the simple type name. An unmatched type still gets a row, with an
                // empty title and the "empty" icon.
                switch (group.Type.Name)
                {
                    case "AnalyticsActivity":
                        title = ResourceService.GetString("ActivityAnalytics");
                        iconId = "activityAnalytics";
                        break;
                    case "AnalyticsActivityEmail":
                        iconId = "email";
                        title = ResourceService.GetString("AnalyticsEmails");
                        break;
                    case "AnalyticsActivityPhone":
                        iconId = "call";
                        title = ResourceService.GetString("AnalyticsPhones");
                        break;
                    case "AnalyticsActivityWhatsApp":
                        // WhatsApp and Skype use the enum member name as the title instead of a
                        // resource string.
                        title = ActivityType.WhatsApp.ToString();
                        iconId = "chat";
                        break;
                    case "AnalyticsActivityBlackBerryMessenger":
                        title = ResourceService.GetString("AnalyticsBlackBerryMessenger");
                        iconId = "mobile-entry";
                        break;
                    case "AnalyticsActivitySkype":
                        title = ActivityType.Skype.ToString();
                        iconId = "skype";
                        break;
                    default:
                        title = "";
                        iconId = "empty";
                        break;
                }
                var element = GetTocHeaderElement(title, iconId);
                // An inactive group shows 0 included items but still shows its full Total.
                table.Add(GetTocRow(element, 0, group.Active ? group.Count : 0, group.Total, 0, documentReport));

                // Email analytics groups also get one indented sub-row per account.
                if(group.Type == typeof(AnalyticsActivityEmail))
                {
                    // The group itself is enumerated for the included counts, while group.Items
                    // supplies the per-account totals for the third column.
                    var groupedByAccount = group.Cast<AnalyticsActivityEmail>()
                        .GroupBy(a => a.Account);
                    var groupedByAccountOriginal = group.Items
                        .Cast<AnalyticsActivityEmail>()
                        .GroupBy(a => a.Account);
                    foreach(var accountGroup in groupedByAccount)
                    {
                        var key = accountGroup.Key;
                        // A null or empty account is shown as the uncategorized label, and that
                        // same text becomes the link id.
                        var keyAsString = string.IsNullOrEmpty(key) ? ResourceService.GetString("DataModelsUncategorized") : key;

                        // Sub-level 2 indents account rows one step deeper than data-file
                        // sub-rows.
                        table.Add(GetSubTocRow(GetSubTocHeaderElement(keyAsString, keyAsString, 2),
                                               0,
                                               group.Active ? accountGroup.Count() : 0,
                                               groupedByAccountOriginal.First(o=> o.Key==key).Count(),
                                               0,
                                               documentReport));
                    }
                }
            }
        }

        private static void AddInfectedFilesToToc(TableElement table, StructureDocumentReport documentReport)
        {
            var infectedGroups = documentReport.Set.ActiveGroups.OfType<SetGroup<InfectedExportedNode>>();
            // Only active infected groups feed the included and deleted counts, while the totals
            // sum the original items of every infected group.
            var infectedNodes = infectedGroups.Where(f => f.Active).SelectMany(f => f);
            var count = infectedNodes.Count();
            var deletedCount = infectedNodes.Count(f => f.Node.Deleted == DeletedState.Deleted);
            // No row at all when nothing is included, even if the original totals are non-zero.
            if(count != 0)
            {
                var element = GetTocHeaderElement(InfectedFilesTitle, "infected");
                table.Add(GetTocRow(element,
                                    deletedCount,
                                    count,
                                    infectedGroups.Sum(g => g.OriginalItems.Count()),
                                    infectedGroups.Sum(g => g.OriginalItems.Count(i => i.Node.Deleted == DeletedState.Deleted)),
                                    documentReport));
            }
        }

        /// <summary>
        /// Emits one row per evidence type, merging all active manual evidence groups that share
        /// that type.
        /// </summary>
        private static void AddManualEvidenceToToc(TableElement table, StructureDocumentReport documentReport)
        {
            var manualEvidenceActiveGroups = documentReport.Set.ActiveManualEvidenceGroups;
            foreach (var manualEvidences in manualEvidenceActiveGroups.GroupBy(x => x.EvidenceType))
            {
                IEnumerable<ManualEvidenceExportedNode> active = manualEvidences.Where(c => c.Active).SelectMany(m => m);
                // Evidence types with no active items produce no row.
                int activeCount = active.Count();

                if(activeCount != 0)
                {
                    var element = GetTocHeaderElement(ManualEvidence.GetManualEvidenceTypeString(manualEvidences.Key), "data-files");
                    // The total sums Total over every group of this type, active or not.
                    table.Add(GetTocRow(element, 0, activeCount, manualEvidences.Sum(g => g.Total), 0, documentReport));
                }
            }
        }

        private static void AddDataFilesToToc(TableElement table, StructureDocumentReport documentReport, bool isCarved)
        {
            // Copied into a list so that the several passes below all see the same set of groups.
            var taggedGroups = new List<TaggedNodeGroup>(documentReport.Set.ActiveTaggedNodeGroups.Where(t => t.IsCarved == isCarved));
            var active = taggedGroups
                .Where(c => c.Active)
                .SelectMany(m => m);
            // The row's included count sums the group Count of every active tagged group.
            // The deleted count comes only from active groups.
            var total = taggedGroups.Where(t => t.Active).Sum(t => t.Count);
            var deleted = active.Count(f => f.Node.Deleted == DeletedState.Deleted);
            var title = isCarved ? CarvedFilesTitle : DataFilesTitle;
            // Sums deleted totals over all matching groups, inactive ones included.
            var totalDeleted = taggedGroups.Sum(t => t.TotalDeleted);
            // The header row appears only when something is included, but each matching tagged
            // group still gets its own sub-row below, even if it shows 0.
            if(total != 0)
            {
                var element = GetTocHeaderElement(title, "data-files");
                table.Add(GetTocRow(element, deleted, total, taggedGroups.Sum(g => g.Total), totalDeleted, documentReport));
            }
            foreach (var tagged in taggedGroups)
            {
                table.Add(GetNodeToc(tagged, documentReport, isCarved));
            }
        }

        /// <summary>
        /// Row layout: header cell, included/deleted grid, then the total/deleted grid when
        /// non-included items are shown. The parameters are passed in the order deleted, total,
        /// phoneTotal, phoneDeletedTotal.
        /// </summary>
        private static Row GetTocRow(IElement first, int deleted, int total, int phoneTotal, int phoneDeletedTotal, StructureDocumentReport documentReport)
        {
            var result = new Row(new[]{first})
                             {
                                 GetTotalDeletedGrid(total, deleted)
                             };
            // White marks top-level rows, while GetSubTocRow repaints sub-rows light grey.
            result.BgColor = Color.White;

            if(documentReport.ShowNonIncludedItems)
            {
                result.Add(GetTotalDeletedGrid(phoneTotal, phoneDeletedTotal));
            }
            return result;
        }

        private static Row GetSubTocRow(IElement first, int deleted, int total, int phoneTotal, int phoneDeletedTotal, StructureDocumentReport documentReport)
        {
            var result = GetTocRow(first, deleted, total, phoneTotal, phoneDeletedTotal, documentReport);
            // Light grey (236,236,236) visually groups sub-rows under their white parent row.
            result.BgColor = Color.FromArgb(236, 236, 236);
            return result;
        }

        private static Grid GetTotalDeletedGrid(int total, int deleted)
        {
            // Two half-width columns: the count is left-aligned and the deleted note
            // right-aligned.
            var result = new Grid(new ColumnDefs(new[] { 0.5, 0.5 }) { Aligns = new[] { "L", "R" } }, new Row[0]);
            var row = new Row(new[] { new StringElement(total.ToString()) });
            // For example, total 12 with deleted 3 gives "12" and a red deleted string formatted
            // with 3. With deleted 0 the second cell is left empty, so every grid keeps two cells.
            if(deleted > 0)
            {
                row.Add(new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportDeletedCounts", deleted), Color.Red));
            }
            else
            {
                row.Add(StringElement.Empty);
            }

            result.Add(row);
            return result;
        }

        private static IEnumerable<Header> GetHeaders(StructureDocumentReport documentReport)
        {
            yield return new Header(new StringElement(ResourceService.GetString("GlobalType")));
            // The included column takes width 500 when it is the only count column, and 250 when
            // it shares space with the total column.
            yield return new Header(new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportIncludedInReport")), documentReport.ShowNonIncludedItems ? 250 : 500);
            if (documentReport.ShowNonIncludedItems)
            {
                yield return new Header(new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportTotal")), 250);
            }
        }

        private static Row GetNodeToc(TaggedNodeGroup group, StructureDocumentReport documentReport, bool isCarved)
        {
            var name = group.Name;
            // An inactive group reports 0 included and 0 deleted, while Total and TotalDeleted are
            // still shown.
            var count = group.Active ? group.Count() : 0;
            var deleted = group.Active ? group.Count(n => n.Node.Deleted == DeletedState.Deleted) : 0;
            var totalDeleted = group.TotalDeleted;
            // When the group has items, its link id is the data-file or carved-file title, a space
            // and the group name. With no items, the id is the bare name. Both forms are
            // normalized by GetTocHeaderElement.
            var first = GetSubTocHeaderElement(name, count == 0 ? name : (isCarved ? CarvedFilesTitle : DataFilesTitle) + " " + name, 1);
            return GetSubTocRow(first, deleted, count, group.Total, totalDeleted, documentReport);
        }

        private static IElement GetTocHeaderElement(string name, string icon)
        {
            return GetTocHeaderElement(name, icon, null);
        }

        private static IElement GetTocHeaderElement(string name, string icon, string id)
        {
            // The id falls back to the name, then is trimmed, lowercased and has its spaces turned
            // into hyphens. For example, " My Chats" becomes "my-chats". Other whitespace is left
            // as it is.
            id = (id ?? name).Trim().ToLower().Replace(" ", "-");
            // The header cell is an internal link wrapping the icon and the visible text.
            return new InternalReference(new IconElement(new StringElement(name), icon), id);
        }

        private static IElement GetSubNotLeaveTocHeaderElement(string name, string id, int subLevel, string iconId)
        {
            // The inner header uses the given icon id (the model type GUID when called from
            // GroupTreeToIElements), wrapped in an "empty" icon. Tabbing sets the indentation
            // level.
            IElement getSubNotLeaveTocHeaderElement = new IconElement(GetTocHeaderElement(name, iconId, id),
                                        "empty");
            
            getSubNotLeaveTocHeaderElement.Tabbing = subLevel;
            return getSubNotLeaveTocHeaderElement;
        }

        private static IElement GetSubTocHeaderElement(string name, string id, int subLevel)
        {
            // Same as above, but the inner icon is always "sub-element", which is used for leaf
            // rows.
            IElement getSubTocHeaderElement = new IconElement(GetTocHeaderElement(name, "sub-element", id),
                                        "empty");

            getSubTocHeaderElement.Tabbing = subLevel;
            return getSubTocHeaderElement;
        }

        private static void AddModelToToc(System.Type type, TableElement table, StructureDocumentReport documentReport)
        {
            // Categorized when the manager reports it and categorization is not disabled. Chat is
            // always treated as categorized, regardless of DisableCategorization.
            if ((PropertiesCategorizationManager.IsCategorized(type, true) && !documentReport.DisableCategorization)
                || type == typeof(Chat))
            {
                AddCategorizedModelToToc(type, table, documentReport);
                return;
            }
            AddNonCategorizedModelsToToc(type, table, documentReport);
        }

        private static void AddNonCategorizedModelsToToc(System.Type type, TableElement table, StructureDocumentReport documentReport)
        {
            // Types with no matching model group are skipped silently.
            var set = documentReport.Set.AllModelGroups.FirstOrDefault(i => i.Type == type);
            if (set == null)
            {
                return;
            }
            var name = set.Name;
            // Deleted items are counted only for an active set, while set.Count is shown either
            // way.
            var deleted = set.Active ? set.Cast<Model>().Count(i => i.Deleted == DeletedState.Deleted) : 0;
            // The icon id is the type GUID string, matching the key used during icon registration.
            var element = GetTocHeaderElement(name, type.GUID.ToString());
            var row = GetTocRow(element, deleted, set.Count, set.Total, set.TotalDeleted, documentReport);
            table.Add(row);
        }

        private static void AddCategorizedModelToToc(System.Type type, TableElement table, StructureDocumentReport documentReport)
        {
            // The model type's own top-level row comes first, followed by its category sub-rows.
            AddNonCategorizedModelsToToc(type, table, documentReport);
            AddCategorizedModel(type, table, documentReport);
        }

        private static void AddCategorizedModel(System.Type model, TableElement table, StructureDocumentReport documentReport)
        {
            // Categorizes the report's current items of this type. With no categories there are no
            // sub-rows.
            var groupedTree = PropertiesCategorizationManager.Categorize(documentReport.GetSetType(model).OfType<Model>(), model);
            if((groupedTree.Children.Count()) == 0)
            {
                return;
            }
            // The data store's full collection for this type supplies the counts in the total
            // column.
            var originalCollection = GetOriginalModelCollection(model, documentReport);
            GroupTreeToIElements(groupedTree, model, documentReport, table, originalCollection);
        }

        private static void GroupTreeToIElements(
            GroupTree<Model> groupedTree,
            System.Type model,
            StructureDocumentReport documentReport,
            TableElement table,
            IEnumerable<Model> originalCollection)
        {
            // Depth-first walk: a child with items that has its own children gets a row before its
            // descendants. Children without sub-children get their rows from the leaf branch of
            // the recursive call.
            foreach (var tree in groupedTree.Children)
            {
                if(tree.ItemsCount > 0)
                {
                    var categoryName = GetCategoryName(tree);
                    var count = tree.ItemsCount;
                    var deletedItemsCount = tree.DeletedItemsCount;
                    // Deleted originals used to count the deleted total per category.
                    var deletedCollection = originalCollection.Where(i => i.Deleted == DeletedState.Deleted);
                    if ((tree.Children.Count()) > 0)
                    {
                        // The raw id has the form plural-model-name, a hyphen, then the category
                        // name. GetTocHeaderElement later lowercases it and replaces spaces.
                        var id = string.Format("{0}-{1}", documentReport.GetPluralName(model), categoryName);
                        
                        var categoryCountOriginal = PropertiesCategorizationManager.CountOfCategory(tree.GroupsChain, originalCollection, model);
                        var categoryCount = PropertiesCategorizationManager.CountOfCategory(tree.GroupsChain, deletedCollection, model);

                        // Indentation equals the length of the category's group chain, so deeper
                        // categories are indented further.
                        table.Add(GetSubTocRow(GetSubNotLeaveTocHeaderElement(categoryName, id, tree.GroupsChain.Count(), model.GUID.ToString()), deletedItemsCount, count, categoryCountOriginal, categoryCount, documentReport));
                    }
                    GroupTreeToIElements(tree, model, documentReport, table, originalCollection);
                }
            }

            //if leaf
            var name = GetCategoryName(groupedTree);
            // Leaf branch: the node itself gets a row only if it has items and no children. The
            // root never reaches this branch, because AddCategorizedModel returns early when the
            // root has no children.
            if (groupedTree.ItemsCount > 0 && groupedTree.Children.Count() == 0)
            {
                var deletedCollection = originalCollection.Where(i => i.Deleted == DeletedState.Deleted);
                var categoryCountOriginal = PropertiesCategorizationManager.CountOfCategory(groupedTree.GroupsChain, originalCollection, model);
                var categoryCount = PropertiesCategorizationManager.CountOfCategory(groupedTree.GroupsChain, deletedCollection, model);
                
                var id = string.Format("{0}-{1}", documentReport.GetPluralName(model), GetCategoryName(groupedTree));
                table.Add(GetSubTocRow(GetSubTocHeaderElement(name, id, groupedTree.GroupsChain.Count()), groupedTree.DeletedItemsCount, groupedTree.ItemsCount, categoryCountOriginal, categoryCount, documentReport));
            }
        }

        private static IEnumerable<Model> GetOriginalModelCollection(System.Type type, StructureDocumentReport documentReport)
        {
            // A null collection for this type yields an empty sequence, so the totals become 0.
            var modelCollection = documentReport.Set.Project.DataStore.Models[type];
            if(modelCollection != null)
            {
                return modelCollection.Cast<Model>();
            }
            return Enumerable.Empty<Model>();
        }

        /// <summary>
        /// Order of choice: an empty key gives the uncategorized label, then a non-empty localized
        /// key, and otherwise the raw group key.
        /// </summary>
        public static string GetCategoryName(GroupTree<Model> groupTree)
        {
            if (string.IsNullOrEmpty(groupTree.GroupKey))
            {
                return ModelTablesGenerator.UNCATEGORIZED;
            }
            if (!string.IsNullOrEmpty(groupTree.LocalizedGroupKey))
            {
                return groupTree.LocalizedGroupKey;
            }
            return groupTree.GroupKey;
        }
    }
}
