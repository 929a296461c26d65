/*
 * Builds the analytics-activity section of a structure document report by finding the activity
 * group in the report's set, ordering it, and turning each group into a caption plus a table.
 * GenerateInternal drives the work. It sets a static flag that picks the flat layout for DOC and
 * PDF reports, then walks the split groups. For each group it registers a page with PageRepo,
 * bookmarks the table's ids, stamps page indexes on the elements, and advances the running row
 * number and page index. The nested layout gives each activity a vertical Stack holding an entries
 * table and a counts table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Utils;
using ReportBase.ReportSet;
using Services.Logger;
using Common.Resources;
using Data.Analytics;
using Data.Models.ContactModels;
using Logic.Services.Reports;

namespace Reports.NewDocumentReport.Structure
{
    class AnalyticsActivitiesGenerator : Generator<AnalyticsActivity>
    {
        /// <summary>
        /// Static, so it is shared by every instance and holds whatever the latest GenerateInternal
        /// call set. GetActivitiesTable reads it when enumerated, so it must be set before any
        /// table is built.
        /// </summary>
        private static bool _simpleStructureReport;

        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            // Only the first matching group is used. With none, the iterator yields nothing.
            var activities = report.Set.ActiveGroups.OfType<SetGroup<AnalyticsActivity>>().FirstOrDefault();
            if (activities != null)
            {
                // With default sortings, the highest TotalCount comes first, so counts 3, 10 and 7
                // come out as 10, 7, 3. Otherwise SortManager supplies the project's stored order
                // for this type.
                var items = report.DefaultSortings
                    ? activities.OrderByDescending(n => n.TotalCount)
                    : SortManager.GetOrderedItems(report.Set.Project.Guid, typeof(AnalyticsActivity), activities);

                yield return new SetGroup<AnalyticsActivity>(typeof(AnalyticsActivity).Name, items, items.Count(), 0);
            }
        }

        protected override bool HasData(StructureDocumentReport report)
        {
            return report.Set.ActiveGroups.OfType<SetGroup<AnalyticsActivity>>().Any();
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            // This compares exact types, so a subclass of DOCReport or PDFReport gets the nested
            // layout.
            _simpleStructureReport = documentReport.GetType() == typeof(DOCReport) || documentReport.GetType() == typeof(PDFReport);

            var groups = SplitSetGroups(documentReport);
            if (groups == null) yield break;

            var splittedSetGroups = new List<ISetGroup>(groups);
            // Entries in the split list may be null. If every entry is null, the code logs and
            // stops.
            if (!splittedSetGroups.Any(n => n != null))
            {
                ServiceLog.Info("Structure generation: Analytics Activities tables - no data files");
                yield break;
            }

            // Every caption shows this overall total rather than its own part's size, so parts of
            // 50 and 20 both show 70.
            var total = splittedSetGroups.Sum(n => n == null ? 0 : n.Count);
            int startIndex = 0;
            // In split HTML output inside a multi-report document, the first table starts on a new
            // page.
            var splitHtml = documentReport is HTMLReport && ((HTMLReport)documentReport).SplitHtml;
            if (splitHtml && !documentReport.IsSingleReport)
                PageRepo.Instance.CurrentPageIndex += 1;

            // The foreach casts each entry, so every non-null group must be a
            // SetGroup<AnalyticsActivity>, or an InvalidCastException is thrown.
            foreach (SetGroup<AnalyticsActivity> group in splittedSetGroups)
            {
                if (group == null) continue;

                // The page key is the group name lowercased with spaces turned to underscores, so
                // "Part 2" becomes "part_2".
                PageRepo.Instance.Add(group.Name.ToLower().Replace(" ", "_"), typeof(AnalyticsActivity).Name);

                ServiceLog.Info("Structure generation: AnaliticsActivity ({0})", group.Count);
                var table = GetActivitiesTable(group, startIndex, total);

                // The table is a lazy iterator, so each enumeration of it reruns
                // GetActivitiesTable and builds new elements.
                PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(table));
                foreach (var element in table)
                {
                    PageRepo.Instance.SetPageIndexToElement(element);
                    yield return element;
                }

                // Row numbering carries on across parts. A first part of 50 numbers from 0, and
                // the second part starts at 50.
                startIndex += group.Count;
                PageRepo.Instance.CurrentPageIndex += 1;
            }
        }

        private static IEnumerable<IElement> GetActivitiesTable(IEnumerable<AnalyticsActivity> group, int startIndex = 0, int total = 0)
        {
            // When total is 0, the caption counts the group itself instead.
            var head = new Caption(ResourceService.GetString("ActivityAnalytics"), total > 0 ? total : group.Count());
            head.Id = PrepareTableId(ResourceService.GetString("ActivityAnalytics"));
            yield return head;

            Table<AnalyticsActivity> table;
            Table<AnalyticsActivity> tableByType;

            // The flat layout packs entries and all four counts into one row per activity. The
            // other layout nests them inside a single cell.
            if (_simpleStructureReport)
            {
                table = new Table<AnalyticsActivity>(new ITableColumn[]
                {
                    new CounterColumn(startIndex),
                    new TableColumn<AnalyticsActivity, StringElement>(ResourceService.GetString("GlobalName"),a => new StringElement(a.Name), 150),
                    new TableColumn<AnalyticsActivity,IElement>(ResourceService.GetString("ContactEntries"), ExtractEntriesSimple, 0),
                    new TableColumn<AnalyticsActivity, StringElement>(ResourceService.GetString("AnalyticsActivityTotalCount"),a => new StringElement(a.TotalCount.ToString()), 80),
                    new TableColumn<AnalyticsActivity, StringElement>(ResourceService.GetString("AnalyticsActivityPhoneCount"),a => new StringElement(a.PhoneCount.ToString()), 80),
                    new TableColumn<AnalyticsActivity, StringElement>(ResourceService.GetString("AnalyticsActivityEmailCount"),a => new StringElement(a.EmailCount.ToString()), 80),
                    new TableColumn<AnalyticsActivity, StringElement>(ResourceService.GetString("AnalyticsActivityOtherCount"),a => new StringElement(a.OthersCount.ToString()), 80)
                });
                yield return table.Generate(group);
            }
            else
            {
                tableByType = new Table<AnalyticsActivity>(new ITableColumn[]
                {
                    new CounterColumn(startIndex),
                    new TableColumn<AnalyticsActivity,StringElement>(ResourceService.GetString("GlobalName"),a => new StringElement(a.Name),150),
                    new TableColumn<AnalyticsActivity,Stack>(ResourceService.GetString("ContactEntries"),ExtractEntries),
                });

                yield return tableByType.Generate(group);
            }
        }

        private static IElement ExtractEntriesSimple(AnalyticsActivity activity)
        {
            // Union drops duplicates by the entries' equality, so an entry found in both phone and
            // email lists appears once. Entries without content are filtered out.
            var entries = activity.PhoneEntries.Union(activity.EmailEntries.Union(activity.OtherEntries));
            return StructureHelper.GetEntriesInfo(entries.Where(e => e.HasContent));
        }

        private static Stack ExtractEntries(AnalyticsActivity activity)
        {
            List<IElement> result = new List<IElement>();

            // The union is lazy and is enumerated twice below, once for the count and once for the
            // table.
            var entries = activity.PhoneEntries.Union(activity.EmailEntries.Union(activity.OtherEntries));

            result.AddRange(new IElement[]
            {
                new Caption(ResourceService.GetString("ContactEntries"),entries.Where(e => e.HasContent).Count(),null, Caption.CaptionSize.SuperSmall),
                ModelTables.ContactEntriesColumn.GetEntriesTable(entries.Where(e => e.HasContent),true),
            });

            // This table is built for one activity only, giving a single row of its four counts.
            var countTable = new Table<AnalyticsActivity>(new ITableColumn[]
            {
                new TableColumn<AnalyticsActivity,StringElement>(ResourceService.GetString("AnalyticsActivityTotalCount"),a => new StringElement(a.TotalCount.ToString()),150),
                new TableColumn<AnalyticsActivity,StringElement>(ResourceService.GetString("AnalyticsActivityPhoneCount"),a => new StringElement(a.PhoneCount.ToString()),150),
                new TableColumn<AnalyticsActivity,StringElement>(ResourceService.GetString("AnalyticsActivityEmailCount"),a => new StringElement(a.EmailCount.ToString()),150),
                new TableColumn<AnalyticsActivity,StringElement>(ResourceService.GetString("AnalyticsActivityOtherCount"),a => new StringElement(a.OthersCount.ToString()),150),
            })
            {
                IsRegularHeader = true
            };

            var countTableElement = countTable.Generate(new[] { activity }, false);
            countTableElement.ReturnReportPdfElement = true;

            // The "Counts" caption is a fixed string rather than a resource lookup, and it is
            // passed a count of 0.
            result.AddRange(new IElement[]
            {
                new Caption("Counts", 0, null, Caption.CaptionSize.SuperSmall),
                countTableElement
            });

            // The Stack holds, top to bottom, the entries caption, the entries table, the counts
            // caption and the counts table.
            return new Stack(Stack.OrientationType.Vertical, result.ToArray());
        }

        /// <summary>
        /// Lowercases the id and turns spaces into hyphens, so "Some Title" becomes "some-title",
        /// unlike the underscores used for page keys.
        /// </summary>
        public static string PrepareTableId(string id) => id.ToLower().Replace(" ", "-");
    }
}
