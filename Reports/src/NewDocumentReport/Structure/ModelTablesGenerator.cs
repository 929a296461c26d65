/*
 * Turns the model groups of a structure document report into captions, tables and extra report
 * elements, one block per group, under category headings. ExtractData and SortSetGroup put each
 * group's items in order: a category-tree walk for categorized types and chats, otherwise a saved
 * sort or the table's own order. GenerateInternal then splits chat groups into HTML-sized chunks,
 * groups them by category and builds each group's elements through GenerateModel. It records page
 * indexes and bookmarks in PageRepo as it goes. Static dictionaries, filled by reflection, map
 * model types to table types, categories and complexity and are shared by every instance; the
 * instance fields hold per-run state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data.Models;
using Logic.Services.Reports;
using Reports.NewDocumentReport.Elements.Specialized;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Structure.ModelTables;
using Reports.NewDocumentReport.Structure.Utils;
using Reports.NewDocumentReport.Utils;
using Services.Logger;

namespace Reports.NewDocumentReport.Structure
{
    /// <summary>
    ///     Class generates the IElements of tables for document.
    /// </summary>
    internal class ModelTablesGenerator : Generator<Data.Models.Model>
    {
        /// <summary>
        /// Category title in parentheses, built once from a resource string. Leaf tables with no
        /// category name use it as their title, and GetCategoryName falls back to it.
        /// </summary>
        public static readonly string UNCATEGORIZED = string.Format("({0})", ResourceService.GetString("ReportsDocumentReportDocumentReportUncategorized"));
        /// <summary>
        /// Maps a model type to the IModelTable type declared for it by a ModelTableAttribute.
        /// GetModelTable creates a new instance of that table type on each call.
        /// </summary>
        private static Dictionary<Type, Type> _modelTypesToModelTableType = new Dictionary<Type, Type>();
        /// <summary>
        /// Maps a model type to its category key. Types with no entry fall into a null category,
        /// which gets no category header.
        /// </summary>
        private static Dictionary<Type, string> _modelToCategory = new Dictionary<Type, string>();
        /// <summary>
        /// Keyed by the table type, not the model type, because GenerateModelTable looks it up with
        /// table.GetType().
        /// </summary>
        private static Dictionary<Type, bool> _modelToComplexity = new Dictionary<Type, bool>();
        /// <summary>
        /// Category key to ModelCategory. The constructor registers only the "GPS" key, and
        /// GetModelCategory throws for any other key.
        /// </summary>
        private static Dictionary<string, ModelCategory> _modelCategories = new Dictionary<string, ModelCategory>();

        /// <summary>
        /// Item count of the last leaf table written by GroupTreeToIElements. After a categorized
        /// or chat group, GenerateInternal uses it as the next start index.
        /// </summary>
        private int _currentCategorizedTableIndex;
        /// <summary>
        /// Set only in the non-single branch of ExtractData, and only once that iterator is
        /// actually enumerated. For single reports it stays false.
        /// </summary>
        private bool _isCategorized;
        /// <summary>
        /// Set at the start of GenerateInternal. GetCategorizedDataCount returns 0 while it is
        /// still null.
        /// </summary>
        private ReportBase.Report _report;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ModelTablesGenerator" /> class.
        /// </summary>
        public ModelTablesGenerator()
        {
            // Each construction scans the assembly again and overwrites the same static keys, so
            // the maps end up the same.
            LoadModelTypes();
            _modelCategories["GPS"] = new GPSModelCategory();
        }

        /// <summary>
        /// Clears all static dictionaries from this class.
        /// </summary>
        public void Clear()
        {
            // After this, GetModelTable reloads the three type maps on its next call.
            // _modelCategories stays empty until another instance is constructed, so category
            // headers would fail on lookup.
            _modelTypesToModelTableType.Clear();
            _modelToCategory.Clear();
            _modelToComplexity.Clear();
            _modelCategories.Clear();
        }

        /// <summary>
        ///     Checks report data for this generator.
        /// </summary>
        /// <param name="report"> Report for check. </param>
        /// <returns> True, if data available. </returns>
        protected override bool HasData(StructureDocumentReport report)
        {
            // The generator has something to do as soon as the set holds any model group, even an
            // empty one.
            return report.Set.ModelGroups.Any();
        }

        /// <summary>
        ///     Extracts data from the report.
        /// </summary>
        /// <param name="report"> Report for data extraction. </param>
        /// <returns> Extracted value. </returns>
        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            // Single reports keep the set's own item order and never touch _isCategorized.
            if (report.IsSingleReport)
            {
                foreach (var group in report.Set.ModelGroups)
                {
                    yield return group;
                }
            }
            else
            {
                var sortedTable = report.Set.ModelGroups;
                // This iterator is lazy, so the flag only changes once a caller starts enumerating
                // ExtractData.
                _isCategorized = !report.DisableCategorization;
                foreach (var group in sortedTable)
                {
                    // Each group is replaced by a new SetGroup with the same name, totals and
                    // Active flag but reordered items.
                    yield return SortSetGroup(group, report);
                }
            }
        }

        /// <summary>
        ///     Splits the set groups.
        /// </summary>
        /// <param name="report"> Report for splitting. </param>
        /// <returns> </returns>
        protected override IEnumerable<ISetGroup> SplitSetGroups(StructureDocumentReport report)
        {
            // The base split is passed on unchanged, except for chat groups in non-single HTML
            // reports, which are cut into chunks.
            IEnumerable<ISetGroup> regularSplit = base.SplitSetGroups(report);

            foreach (var group in regularSplit)
            {
                if (group.Type == typeof (Chat))
                {
                    var html = report as HTMLReport;

                    if (html != null && !report.IsSingleReport)
                    {
                        // A negative value means every message of a chat counts; otherwise each
                        // chat counts at most this many messages.
                        var numberOfMessages = (int)report.NumberOfMessagesPerChat;

                        var chatSplits = new List<ISetGroup>();
                        var reportChats = new List<Chat>(group.Items.Cast<Chat>());
                        
                        // LimitHtml is the message budget for one chunk. A chunk is closed once
                        // the next chat would bring the total to the limit or above.
                        var htmlLimit = ServiceManager.Get<ReportService>().LimitHtml;
                        
                        int setIndex = 1;
                        // Each pass builds one chunk, taking chats in order from the front of
                        // reportChats until the budget is used up.
                        while (reportChats.Any())
                        {
                            int count = 0;
                            bool limitExceeded = false;
                            List<Chat> chats = new List<Chat>();

                            while (!limitExceeded)
                            {
                                var chat = reportChats.FirstOrDefault();
                                if (chat == null)
                                {
                                    break;
                                }

                                // Worked example: limit 1000, all messages shown, chats of 500,
                                // 200 and 900 messages. 500 and 200 fit, giving a total of 700.
                                // Then 700 + 900 = 1600 is not below 1000, so the first chunk
                                // closes and 900 starts the next one.
                                if (count + (numberOfMessages < 0 ? chat.Messages.Count : Math.Min(numberOfMessages, chat.Messages.Count)) < htmlLimit)
                                {
                                    chats.Add(chat);
                                    reportChats.RemoveAt(0);
                                    count += numberOfMessages < 0 ? chat.Messages.Count : Math.Min(numberOfMessages, chat.Messages.Count);
                                }
                                else if (chats.Count == 0)
                                {
                                    // A chat that alone reaches the limit still goes into its own
                                    // chunk. Every pass therefore removes at least one chat, and
                                    // the loop ends.
                                    chats.Add(chat);
                                    reportChats.RemoveAt(0);

                                    limitExceeded = true;
                                }
                                else
                                {
                                    // The chat that did not fit stays at the front of reportChats
                                    // and opens the next chunk.
                                    limitExceeded = true;
                                }
                            }

                            // The first chunk keeps the group name; later ones become "Name(2)",
                            // "Name(3)" and so on, keeping names unique for result.Add in
                            // GenerateInternal.
                            string groupName = setIndex > 1 ? String.Format("{0}({1})", group.Name, setIndex) : group.Name;

                            // The new group copies Active from the original, so a split group is
                            // shown or hidden as a whole.
                            var setGroup = new SetGroup<Chat>(groupName, chats, chats) { Active = group.Active };
                            chatSplits.Add(setGroup);
                            setIndex++;
                        }

                        // All chunks are built before the first one is yielded, so
                        // chatSplits.Count is final by the time SplitHtml is updated.
                        foreach (var chatSplit in chatSplits)
                        {
                            yield return chatSplit;
                        }

                        // This runs only after the caller has enumerated every chunk. It can turn
                        // SplitHtml on when there are several chunks, but never turns it off.
                        if (!((HTMLReport)report).SplitHtml)
                        {
                            ((HTMLReport)report).SplitHtml = chatSplits.Count() > 1;
                        }
                    }
                    else
                    {
                        yield return group;
                    }
                }
                else
                {
                    yield return group;
                }
            }
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            try
            {
                // Stored so GetCategorizedDataCount can count category items across the whole set
                // during the tree walk.
                _report = documentReport;
                
                // result maps each group name to its elements. resultOrder holds a type sort key
                // and an insertion sequence, used for the final ordering.
                var result = new Dictionary<string, IEnumerable<IElement>>();
                var resultOrder = new Dictionary<string, Tuple<string, int>>();
                // Holds category header elements until the first group of that category takes them
                // over.
                var commonElements = new List<IElement>();

                // Materialized so the chat split, including its SplitHtml update, runs exactly
                // once before groups are read repeatedly.
                var modelGroups = new List<ISetGroup>(SplitSetGroups(documentReport));

                // GroupBy keeps categories in the order their first group appears. Types with no
                // category share a single null key.
                var modelsWithCategories = GetModelsWithCategories(modelGroups);

                // Sums item counts per type across split chunks. For example, chat chunks of 40,
                // 35 and 25 each get a header count of 100.
                var modelTypesCount = modelGroups.GroupBy(g => g.Type).Select(i => new { Type = i.Key, Count = i.Sum(a => a.Count) });

                foreach (var model in modelsWithCategories)
                {
                    // Cancellation is checked only between categories; a category that has started
                    // is finished.
                    if (documentReport.Canceled)
                    {
                        break;
                    }

                    if (!String.IsNullOrEmpty(model.Key))
                    {
                        commonElements.AddRange(GenerateModelCategory(model.Key, documentReport));
                    }

                    // currentIndex is the starting row number passed to the table, and it returns
                    // to 0 whenever the model type changes.
                    int currentIndex = 0;
                    Type prevModelType = null;
                    string typeSortKey = null;

                    if (!documentReport.IsSingleReport)
                    {
                        PageRepo.Instance.CurrentPageIndex++;
                    }

                    foreach (var modelGroup in model)
                    {
                        // Chunks of the same type share the first chunk's name as their sort key,
                        // so they stay together and in order in the final output.
                        if (modelGroup.Type != prevModelType)
                        {
                            currentIndex = 0;
                            typeSortKey = modelGroup.Name;
                        }

                        prevModelType = modelGroup.Type;
                        var elements = new List<IElement>();

                        // Page key is the lowercased group name with spaces turned into
                        // underscores.
                        PageRepo.Instance.Add(modelGroup.Name.ToLower().Replace(" ", "_"), prevModelType == null ? "" : prevModelType.ToString());

                        // The pending category header gets this group's page index and is put in
                        // front of its elements. It is then cleared so only the first group of the
                        // category carries it.
                        if (commonElements.Count > 0)
                        {
                            foreach (var element in commonElements)
                            {
                                PageRepo.Instance.SetPageIndexToElement(element);
                            }

                            elements.AddRange(commonElements);
                            commonElements.Clear();
                        }

                        ServiceLog.Info("Structure generation: Model tables: {0}", modelGroup.Name);

                        var cnt = modelTypesCount.FirstOrDefault(s => s.Type == prevModelType);

                        // Passes the pre-split total so chunk headers show the full count, and
                        // passes the running start index for row numbering.
                        foreach (var element in GenerateModel(modelGroup, documentReport, cnt.Count, currentIndex))
                        {
                            PageRepo.Instance.SetPageIndexToElement(element);
                            elements.Add(element);
                        }

                        // Because && binds tighter than ||, chats always take this branch. Other
                        // types take it only when categorization is on and the type is
                        // categorized.
                        if (_isCategorized && PropertiesCategorizationManager.IsCategorized(prevModelType, true)
                            || prevModelType == typeof(Chat))
                        {
                            currentIndex = _currentCategorizedTableIndex;
                        }
                        else
                        {
                            // For a plain type, the next group of the same type continues
                            // numbering. For example, after a group of 50 the next one starts at
                            // 50.
                            currentIndex += modelGroup.Count;
                        }

                        result.Add(modelGroup.Name, elements);
                        resultOrder.Add(modelGroup.Name, Tuple.Create(typeSortKey, resultOrder.Count));

                        // Bookmarks are taken from the ids of this group's elements, and each
                        // group then moves to a new page index.
                        PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(elements));
                        PageRepo.Instance.CurrentPageIndex++;
                    }
                }
                // Groups are emitted ordered by the name of the first group of their type, then in
                // generation order, not by category iteration order. A
                // duplicate group name would make result.Add throw, and the catch below would then
                // pass the failure on to the report.
                return result.OrderBy(o => resultOrder[o.Key].Item1).ThenBy(o => resultOrder[o.Key].Item2).SelectMany(l => l.Value);
            }
            catch (Exception ex)
            {
                // Logs only the stack trace; the rethrow keeps the original exception and its
                // stack for the caller.
                ServiceLog.Error(String.Format("ModelTablesGenerator.Generate: {0}", ex.StackTrace));
                throw;
            }
        }

        /// <summary>
        /// Counts the items of the given category chain over the first unsplit set group of the
        /// type, not over a single chunk, so leaf and node headers show whole-set counts.
        /// </summary>
        private int GetCategorizedDataCount(IEnumerable<GroupsChainItem> chain, Type type)
        {
            if (_report == null)
            {
                return 0;
            }

            var modelGroup = _report.Set.ModelGroups.FirstOrDefault(g => g.Type == type);

            if (modelGroup == null)
            {
                return 0;
            }

            return PropertiesCategorizationManager.CountOfCategory(chain, modelGroup.Cast<Model>(), type);
        }

        /// <summary>
        /// Builds a new set group with reordered items. Categorized types (unless categorization is
        /// disabled) and chats are flattened in category-tree leaf order. Other types use the first
        /// non-null saved sort when its property exists, and the table's own order otherwise.
        /// </summary>
        private static ISetGroup SortSetGroup(ISetGroup modelGroup, StructureDocumentReport report)
        {
            var modelArray = modelGroup.Cast<Model>();
            var type = modelGroup.Type;
            var table = GetModelTable(type, report);

            var reorderedItems = new List<Model>();

            if (PropertiesCategorizationManager.IsCategorized(type, true) && !report.DisableCategorization || type == typeof(Chat))
            {
                var tree = PropertiesCategorizationManager.Categorize(modelArray, type);
                GetSortedList(tree, table, report, reorderedItems, type);
            }
            else
            {
                var sortings = SortManager.GetReportSortDescriptions(report.Set.Project.Guid, type);

                // Default sortings, no descriptions at all, or only null ones all fall back to the
                // table's order.
                if (report.DefaultSortings || sortings == null || !sortings.Any(s => s != null))
                {
                    reorderedItems.AddRange(table.Reorder(modelArray));
                }
                else
                {
                    // The sort order and the property name both come from the first non-null
                    // description.
                    var sort = sortings.First(s => s != null);
                    var propertyName = sort.PropertyName;

                    // A saved property name that does not exist on the type is ignored, and the
                    // table's order is used instead.
                    if (SortManager.MultiplePropertyExists(type, propertyName))
                    {
                        // The comparison ignores case, and any value other than "ascending" sorts
                        // descending.
                        reorderedItems.AddRange(sort.SortOrder.ToLower() == "ascending" ?
                            modelArray.OrderBy(m => SortManager.OrderByMultiLevelProperty(propertyName, m)) :
                            modelArray.OrderByDescending(m => SortManager.OrderByMultiLevelProperty(propertyName, m)));
                    }
                    else
                    {
                        reorderedItems.AddRange(table.Reorder(modelArray));
                    }
                }
            }

            // Reflection creates a SetGroup<T> of the group's runtime type, so the result still
            // matches code that checks the group's generic type.
            var generic = typeof(SetGroup<>).MakeGenericType(new[] { modelGroup.Type });
            var sortedModelGroup = (ISetGroup)System.Activator.CreateInstance(generic, modelGroup.Name, reorderedItems, modelGroup.Total, modelGroup.TotalDeleted);
            sortedModelGroup.Active = modelGroup.Active;

            return sortedModelGroup;
        }

        /// <summary>
        /// Depth-first, children before their parent. Only nodes without children append their
        /// items to list, so the list holds the leaves in tree order.
        /// </summary>
        private static void GetSortedList(GroupTree<Model> groupedTree, IModelTable table, StructureDocumentReport documentReport, List<Model> list, Type groupType)
        {
            foreach (var child in groupedTree.Children)
            {
                if (child.ItemsCount > 0)
                {
                    GetSortedList(child, table, documentReport, list, groupType);
                }
            }

            if (groupedTree.ItemsCount > 0)
            {
                IEnumerable<Model> reorderedItems;
                if (documentReport.DefaultSortings)
                {
                    reorderedItems = table.Reorder(groupedTree.Value);
                }
                else
                {
                    if (groupedTree.Value.Count > 0)
                    {
                        try
                        {
                            // Only the first sort description is used. Any exception while sorting
                            // falls back to the table's own order for this node.
                            var sortings = SortManager.GetReportSortDescriptions(documentReport.Set.Project.Guid, groupType);
                            // The property check uses the runtime type of the first item, which
                            // may differ from groupType.
                            var modelType = groupedTree.Value.First().GetType();
                            if (sortings != null && sortings.Any())
                            {
                                var propertyName = sortings[0].PropertyName;

                                if (SortManager.MultiplePropertyExists(modelType, propertyName))
                                {
                                    reorderedItems = sortings[0].SortOrder.ToLower() == "ascending" ?
                                        groupedTree.Value.OrderBy(m => SortManager.OrderByMultiLevelProperty(propertyName, m)) :
                                        groupedTree.Value.OrderByDescending(m => SortManager.OrderByMultiLevelProperty(propertyName, m));
                                }
                                else if (modelType == typeof (Chat))
                                {
                                    // Chats have two computed sort keys. AttachmentCount adds up
                                    // the attachments of all messages; LocationsCount counts
                                    // messages whose position has content. For example, three
                                    // messages with 1, 0 and 2 attachments give a key of 3.
                                    switch (propertyName)
                                    {
                                        case "AttachmentCount":
                                            reorderedItems = sortings[0].SortOrder.ToLower() == "ascending" ?
                                                groupedTree.Value.OrderBy(i => ((Chat)i).Messages.Sum(m => m.Attachments.Count)) :
                                                groupedTree.Value.OrderByDescending(i => ((Chat)i).Messages.Sum(m => m.Attachments.Count));
                                            break;
                                        case "LocationsCount":
                                            reorderedItems = sortings[0].SortOrder.ToLower() == "ascending" ?
                                                groupedTree.Value.OrderBy(i => ((Chat)i).Messages.Count(m => m.Position.HasContent)) :
                                                groupedTree.Value.OrderByDescending(i => ((Chat)i).Messages.Count(m => m.Position.HasContent));
                                            break;
                                        default:
                                            reorderedItems = table.Reorder(groupedTree.Value);
                                            break;
                                    }
                                }
                                else
                                {
                                    reorderedItems = table.Reorder(groupedTree.Value);
                                }
                            }
                            else
                            {
                                reorderedItems = table.Reorder(groupedTree.Value);
                            }
                        }
                        catch (Exception)
                        {
                            reorderedItems = table.Reorder(groupedTree.Value);
                        }
                    }
                    else
                    {
                        reorderedItems = table.Reorder(groupedTree.Value);
                    }
                }

                if (!groupedTree.Children.Any())
                {
                    list.AddRange(reorderedItems);
                }
            }
        }

        /// <summary>
        /// Each pass sorts the full list again by one categorizing property. LINQ OrderBy is
        /// stable, so the last property becomes the main key and earlier ones break ties. For
        /// properties [A, B], the result is ordered by B, then by A.
        /// </summary>
        private static ISetGroup SortByCategorizationGroups(ISetGroup modelGroup)
        {
            if (PropertiesCategorizationManager.IsCategorized(modelGroup.Type, true))
            {
                var properties = PropertiesCategorizationManager.GetCategorizingPropertyName(modelGroup.Type);
                IEnumerable<Model> sortedModels = modelGroup.Cast<Model>();
                for (int i = 0; i < properties.Count(); i++)
                {
                    var property = properties[i];
                    sortedModels = sortedModels.OrderBy(a => modelGroup.Type.GetProperty(property).GetValue(a, null)).ToList();
                }
                var generic = typeof(SetGroup<>).MakeGenericType(new[] { modelGroup.Type });
                var sortedModelGroup = (ISetGroup)System.Activator.CreateInstance(generic, modelGroup.Name, sortedModels, modelGroup.Total, modelGroup.TotalDeleted);
                sortedModelGroup.Active = modelGroup.Active;

                return sortedModelGroup;
            }
            return modelGroup;
        }

        /// <summary>
        /// Scans the executing assembly for IModelTable types that carry a ModelTableAttribute,
        /// without inheriting the attribute from base types. If two tables declare the same model
        /// type, the one enumerated last wins.
        /// </summary>
        private static void LoadModelTypes()
        {
            var iTables = Assembly.GetExecutingAssembly().GetTypes().Where(t => typeof(IModelTable).IsAssignableFrom(t));
            foreach (var iTable in iTables)
            {
                var table = iTable.GetCustomAttributes(typeof(ModelTableAttribute), false).FirstOrDefault() as ModelTableAttribute;
                if (table != null)
                {
                    _modelToComplexity[iTable] = table.IsComplexTable;
                    _modelTypesToModelTableType[table.ModelType] = iTable;
                    _modelToCategory[table.ModelType] = table.Category;
                }
            }
        }

        /// <summary>
        /// Reloads the maps if they were cleared. Returns null for a type with no table, and
        /// otherwise a new table bound to the report. DOC and PDF reports get the simple structure.
        /// </summary>
        public static IModelTable GetModelTable(Type type, StructureDocumentReport documentReport)
        {
            if (_modelTypesToModelTableType.Count == 0)
            {
                LoadModelTypes();
            }

            Type iTable;
            if (!_modelTypesToModelTableType.TryGetValue(type, out iTable))
            {
                return null;
            }

            var result = (IModelTable)Activator.CreateInstance(iTable);
            result.Report = documentReport;
            result.UseSimpleStructure = documentReport is DOCReport || documentReport is PDFReport;

            return result;
        }

        /// <summary>
        /// Groups by category key in the order each key first appears; a null key is allowed.
        /// </summary>
        private static IEnumerable<IGrouping<string, ISetGroup>> GetModelsWithCategories(IEnumerable<ISetGroup> groups)
        {
            return groups.GroupBy(i => GetCategoryForModel(i.Type));
        }

        /// <summary>
        /// Returns null for a type with no registered category, which puts it in the uncategorized
        /// block.
        /// </summary>
        public static string GetCategoryForModel(Type type)
        {
            string category;
            if (!_modelToCategory.TryGetValue(type, out category))
            {
                return null;
            }

            return category;
        }

        /// <summary>
        /// Returns false for a table type not in the map, so unknown tables are built as regular
        /// tables.
        /// </summary>
        public static bool GetComplexityForModelTable(Type type)
        {
            bool isComplexity;
            if (!_modelToComplexity.TryGetValue(type, out isComplexity))
            {
                return false;
            }

            return isComplexity;
        }

        /// <summary>
        /// Report types whose name contains "Conversation" get no category heading. Otherwise a big
        /// caption is emitted, followed by the category's optional extra content.
        /// </summary>
        private IEnumerable<IElement> GenerateModelCategory(string key, StructureDocumentReport documentReport)
        {
            if (!documentReport.ReportType.ToString().Contains("Conversation"))
            {
                ModelCategory category = GetModelCategory(key);

                Caption header = new Caption(category.Name, 0, null, Caption.CaptionSize.Big);

                // The id is the lowercased name with spaces turned into hyphens, so it can serve
                // as a link anchor.
                header.Id = PrepareTableId(category.Name);
                
                PageRepo.Instance.SetPageIndexToElement(header);
                yield return header;

                var floaterAfterY = category.GetAfterHeaderContent(documentReport);

                if (floaterAfterY != null)
                {
                    yield return floaterAfterY;
                }
            }
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException when the key was never registered.
        /// </summary>
        private static ModelCategory GetModelCategory(string key)
        {
            return _modelCategories[key];
        }

        /// <summary>
        /// Logs and yields nothing when no table type exists for the model. Otherwise it emits the
        /// header, then either the category-tree tables or a single sorted table.
        /// </summary>
        private IEnumerable<IElement> GenerateModel(ISetGroup model, StructureDocumentReport documentReport, int countBeforeSplitting = 0, int startIndex = 0)
        {
            var modelType = model.Type;
            var table = GetModelTable(modelType, documentReport);

            if (table == null)
            {
                ServiceLog.Error("Failed to get table for {0}", modelType.Name);
                yield break;
            }

            table.StartIndex = startIndex;
            table.UseSimpleStructure = documentReport is DOCReport || documentReport is PDFReport;

            // Reordered once here; the header and the categorized path both use this order.
            var reorderedItems = table.Reorder(model.Cast<Model>());

            foreach (var element in GenerateModelHeader(modelType, reorderedItems, table, documentReport, countBeforeSplitting))
            {
                yield return element;
            }

            // && binds tighter than ||, so chats always take the categorized path, even in single
            // reports.
            if (PropertiesCategorizationManager.IsCategorized(modelType, true) && !documentReport.DisableCategorization && !documentReport.IsSingleReport || modelType == typeof(Chat))
            {
                foreach (var element in GenerateCategorizedModel(modelType, reorderedItems, table, documentReport))
                {
                    yield return element;
                }
            }
            else
            {
                var pluralName = documentReport.GetPluralName(modelType);

                IEnumerable<Model> sortedItems;

                if (!documentReport.DefaultSortings && !documentReport.IsSingleReport)
                {
                    try
                    {
                        var timeLine = modelType == typeof(TimeLineModel);
                        if (timeLine)
                        {
                            // Timeline models use separate timeline sort descriptions, ordered by
                            // the value of the chosen timeline field.
                            var sortings = SortManager.GetTimeLineSortDescriptions(documentReport.Set.Project.Guid);
                            if (sortings != null && sortings.Any())
                            {
                                sortedItems = sortings[0].SortOrder.ToLower() == "ascending" ?
                                    reorderedItems.OrderBy(o => ((TimeLineModel)o).GetTimeLineFieldValue(sortings[0].TimeLineField)) :
                                    reorderedItems.OrderByDescending(o => ((TimeLineModel)o).GetTimeLineFieldValue(sortings[0].TimeLineField));
                            }
                            else
                            {
                                sortedItems = reorderedItems;
                            }
                        }
                        else
                        {
                            var sortings = SortManager.GetReportSortDescriptions(documentReport.Set.Project.Guid, modelType);
                            if (sortings != null && sortings.Any())
                            {
                                var propertyName = sortings[0].PropertyName;

                                if (SortManager.MultiplePropertyExists(modelType, propertyName))
                                {
                                    // This sorts the group's original order rather than the table
                                    // order, so equal keys keep their position in the group.
                                    sortedItems = sortings[0].SortOrder.ToLower() == "ascending" ?
                                        model.Cast<Model>().OrderBy(m => SortManager.OrderByMultiLevelProperty(propertyName, m)) :
                                        model.Cast<Model>().OrderByDescending(m => SortManager.OrderByMultiLevelProperty(propertyName, m));
                                }
                                else
                                {
                                    sortedItems = reorderedItems;
                                }
                            }
                            else
                            {
                                sortedItems = reorderedItems;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any sorting failure falls back to the table order rather than dropping
                        // the table.
                        sortedItems = reorderedItems;
                    }
                }
                else
                {
                    sortedItems = reorderedItems;
                }

                foreach (var element in GenerateModelTable(sortedItems, table, pluralName, documentReport))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Fills the list eagerly, so _currentCategorizedTableIndex is already set when
        /// GenerateInternal reads it after enumerating GenerateModel.
        /// </summary>
        private IEnumerable<IElement> GenerateCategorizedModel(Type model, IEnumerable<Model> items,
            IModelTable table, StructureDocumentReport documentReport)
        {
            var grouped = PropertiesCategorizationManager.Categorize(items, model);
            var type = documentReport.GetPluralName(model);
            var list = new List<IElement>();
            GroupTreeToIElements(grouped, table, type, documentReport, list, model);

            return list;
        }

        /// <summary>
        /// Depth-first walk. Each inner node with children gets a big header without a page break.
        /// Each leaf gets a small, page-breaking header (when it has a title) and its own table.
        /// </summary>
        private void GroupTreeToIElements(GroupTree<Model> groupedTree, IModelTable table, string pluralName,
            StructureDocumentReport documentReport, List<IElement> list, Type groupType)
        {
            foreach (var child in groupedTree.Children)
            {
                if (child.ItemsCount > 0)
                {
                    var name = TableOfContentGenerator.GetCategoryName(child);

                    if (child.Children.Any())
                    {
                        var count = GetCategorizedDataCount(child.GroupsChain, groupType);
                        // Header id is the plural type name joined to the category name with a
                        // hyphen. The bookmark level equals the depth of the node's group chain.
                        list.AddRange(GenerateModelHeader(name, String.Format("{0}-{1}", pluralName, name), count, false, 
                            false, child.GroupsChain.Count()));
                    }

                    GroupTreeToIElements(child, table, pluralName, documentReport, list, groupType);
                }
            }

            var title = TableOfContentGenerator.GetCategoryName(groupedTree);

            if (groupedTree.ItemsCount > 0 && !groupedTree.Children.Any())
            {
                if (title != null)
                {
                    var count = GetCategorizedDataCount(groupedTree.GroupsChain, groupType);
                    // The whole-set count is shown; if it is 0, the caption falls back to the
                    // number of items in this leaf.
                    list.AddRange(GenerateModelHeader(title, String.Format("{0}-{1}", pluralName, title),
                        groupedTree.Value, table, true, false, true, groupedTree.GroupsChain.Count(), count));
                }

                var listTitle = title ?? UNCATEGORIZED;
                // Replaces file-name-invalid characters and ?, /, *, # with underscores. For
                // example, "A/B?" becomes "A_B_".
                listTitle = Path.GetInvalidFileNameChars().Concat(new[] { '?', '/', '*', '#' })
                    .Aggregate(listTitle, (current, c) => current.Replace(c, '_'));

                list.AddRange(GenerateModelTable(groupedTree.Value, table, listTitle, documentReport));

                // Only the first leaf continues the caller's start index; later leaves number from
                // 0.
                table.StartIndex = 0;

                _currentCategorizedTableIndex = groupedTree.Value.Count();
            }
        }

        private static IEnumerable<IElement> GenerateModelTable(IEnumerable<Model> items, IModelTable table, string title, StructureDocumentReport report)
        {
            var configPart = report.Set.IncludeTranslations;
            var isComplexTable = GetComplexityForModelTable(table.GetType());
            var reportService = ServiceManager.Get<ReportService>();

            // HTML single reports use a limit of 0. Non-single HTML uses LimitHtml, PDF uses
            // LimitPdf, and every other type uses LimitWord.
            var limit = report.ReportType == StructureDocumentReportType.Html
                    ? report.IsSingleReport ? 0 : reportService.LimitHtml
                : report.ReportType == StructureDocumentReportType.Pdf ? reportService.LimitPdf : reportService.LimitWord;

            // Runs before the columns are fetched, so the table has seen the items when it builds
            // them.
            table.ItemsChecking(items);

            var modelProperties = table.GetColumns(title).ToList();

            // Hide categorized columns from the tables
            if (!report.IsSingleReport && !table.Report.DisableCategorization)
            {
                var categorizedColumnIndexes =
                    modelProperties.Select((value, index) => new { Value = value, Index = index }).
                        Where(c => c.Value.IsCategorized).
                        Select(s => s.Index).
                        ToArray();

                if (categorizedColumnIndexes.Length > 0)
                {
                    // Removing from the highest index down keeps the lower indexes valid. With
                    // indexes [1, 3], index 3 is removed first, then 1.
                    for (var i = categorizedColumnIndexes.Count() - 1; i >= 0; i--)
                    {
                        modelProperties.RemoveAt(categorizedColumnIndexes[i]);
                    }
                }
            }

            //INFO:Add bookmark decoding confidence column
            if (report.IsAnyBookmarked(items))
            {
                modelProperties.Add(new BookmarkColumn(report.Set.Project, report.DisableBookmarkLinks));
            }
			// The project flag adds a decoding confidence column after any bookmark column.
			if (report.Set.Project.ContainsGarbage)
			{
				modelProperties.Add(new DecodingConfidenceColumn(0));
			}

            var isComplexSplitted = false;

            // The complex table is used only when the table type is marked complex and supplies an
            // inner-model extraction. Otherwise the regular table below is built.
            if (isComplexTable)
            {
                var extractInnerModel = table.GetInnerModelsExtraction();
                if (extractInnerModel != null)
                {
                    var complexTable = new ComplexTable<Model, Model>(modelProperties.ToArray())
                    {
                        IncludeTranslations = configPart,
                        UseSimpleStructure = table.UseSimpleStructure
                    };

                    foreach (var element in complexTable.Generate(items, extractInnerModel, report))
                    {
                        // Only table elements are split by the limit; other elements from the
                        // complex table pass through as they are.
                        var elementTable = element as TableElement;
                        if (elementTable != null)
                        {
                            //Для таблицы разделим ее по размеру
                            foreach (var tableElement in elementTable.SplitByLimit(limit))
                            {
                                yield return tableElement;
                            }
                        }
                        else
                        {
                            yield return element;
                        }
                    }

                    isComplexSplitted = true;
                }
            }

            if (!isComplexSplitted)
            {
                var regularTable = new Table<Model>(modelProperties.ToArray())
                {
                    IncludeTranslations = configPart
                };

                // The regular table output is split by the same limit, so each piece stays within
                // the report type's size limit.
                foreach (var tableElement in regularTable.Generate(items, true).SplitByLimit(limit))
                {
                    yield return tableElement;
                }
            }

            //И текст после таблицы, который в некоторых случаях нужен (Например в таблице Email в отчетах word)
            var floaterAfter = table.GetAfterTableElement(items);

            if (floaterAfter != null)
            {
                yield return floaterAfter;
            }
        }

        /// <summary>
        /// Null or empty names become the parenthesized uncategorized title.
        /// </summary>
        private static string GetCategoryName(string category)
        {
            if (!String.IsNullOrEmpty(category))
            {
                return category;
            }

            return UNCATEGORIZED;
        }

        private static string PrepareTableId(string id)
        {
            // For example, "Call Logs" becomes "call-logs".
            return id.ToLower().Replace(" ", "-");
        }

        /// <summary>
        /// Top-level header for a model type: big size, page break, bookmark level 0, with the
        /// after-header element included. An alternative report title, when set, replaces the
        /// plural name as both title and id.
        /// </summary>
        private static IEnumerable<IElement> GenerateModelHeader(Type model, IEnumerable<Model> items,
            IModelTable table, StructureDocumentReport documentReport, int totalCount = 0)
        {
            if (!documentReport.ReportType.ToString().Contains("Conversation"))
            {
                bool alternativeTitle = !string.IsNullOrEmpty(documentReport.AlternativeReportTitle);
                string title = !alternativeTitle ? documentReport.GetPluralName(model) : documentReport.AlternativeReportTitle;

                foreach (var element in GenerateModelHeader(title, title, items, table, false, true, true, 0,
                    totalCount, alternativeTitle))
                {
                    yield return element;
                }
            }
        }

        private static IEnumerable<IElement> GenerateModelHeader(string title, string id, IEnumerable<Model> items,
            IModelTable table, bool isSmall, bool includeAfterElement, bool isPageBreak, int bookmarkLevel, int totalCount = 0, bool alternativeTitle = false)
        {
            // A totalCount of 0 means "count the items". For example, a chat chunk of 40 items
            // with a total of 100 shows 100.
            var header = new Caption(title, totalCount == 0 ? items.Count() : totalCount, table.GetTitleFloaterElement(items, title), isSmall ? Caption.CaptionSize.Small : Caption.CaptionSize.Big, bookmarkLevel, alternativeTitle);

            header.Id = PrepareTableId(id);
            header.IsPageBreak = isPageBreak;

            yield return header;

            // The after-header element is always requested from the table but emitted only when
            // includeAfterElement is set.
            var floaterAfter = table.GetAfterHeaderElement(items);

            if (floaterAfter != null && includeAfterElement)
            {
                yield return floaterAfter;
            }
        }

        /// <summary>
        /// Header for an inner category node. It carries only a count and has no floater or
        /// after-header element.
        /// </summary>
        private static IEnumerable<IElement> GenerateModelHeader(string title, string id, int itemsCount,
            bool isPageBreak, bool isSmall, int bookmarkLevel)
        {
            var header = new Caption(title, itemsCount, null, isSmall ? Caption.CaptionSize.Small : Caption.CaptionSize.Big, bookmarkLevel, false);

            header.Id = PrepareTableId(id);
            header.IsPageBreak = isPageBreak;
            
            yield return header;
        }
    }
}
