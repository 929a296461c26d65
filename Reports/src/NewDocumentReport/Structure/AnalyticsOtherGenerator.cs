/*
 * Builds the report section for one kind of "other" analytics activity. It picks the first active
 * data group that holds items of the configured activity type and orders it by the project's saved
 * sort or by descending total count. GenerateInternal walks the groups returned by the inherited
 * SplitSetGroups and renders each one as a caption and a numbered table. For each group it
 * registers a page name with the shared PageRepo singleton, bookmarks the produced elements and
 * advances the page index, so row numbering runs on across groups.
 */
namespace Reports.NewDocumentReport.Structure
{
    using Columns;
    using Common.Resources;
    using Data.Analytics;
    using Elements;
    using Elements.Specialized;
    using Elements.Strings;
    using Generators.Tables;
    using Logic.Services.Reports;
    using ReportBase.ReportSet;
    using Services.Logger;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Utils;

    internal class AnalyticsOtherGenerator : Generator<AnalyticsActivityOther>
    {
        /// <summary>
        /// Chooses the source group in ExtractData, the table caption, and the value stored with
        /// each page name in PageRepo.
        /// </summary>
        private readonly ActivityType _activityType;

        public AnalyticsOtherGenerator(ActivityType activityType)
        {
            this._activityType = activityType;
        }

        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            // Only the first active group containing at least one item of this activity type is
            // used; when no group qualifies, nothing is yielded.
            var others = report.Set.ActiveGroups
                       .OfType<IEnumerable<AnalyticsActivityOther>>()
                       .Where(a => a.Any(o => o.Type == this._activityType))
                       .FirstOrDefault();

            if (others != null)
            {
                IEnumerable<AnalyticsActivityOther> items;
                // With custom sortings, SortManager applies the order saved for this project and
                // item type; otherwise rows go highest TotalCount first.
                if (!report.DefaultSortings)
                {
                    items = SortManager.GetOrderedItems<AnalyticsActivityOther>(
                        report.Set.Project.Guid, typeof(AnalyticsActivityOther), others);
                }
                else
                {
                    items = others.OrderByDescending(n => n.TotalCount);
                }

                yield return new SetGroup<AnalyticsActivityOther>(items);
            }
        }

        protected override bool HasData(StructureDocumentReport report)
        {
            // True when any active group holds AnalyticsActivityOther items of any activity type,
            // so this can be true while ExtractData yields nothing for this instance.
            return report.Set.ActiveGroups.OfType<IEnumerable<AnalyticsActivityOther>>().Any();
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            var splitGroups = this.SplitSetGroups(documentReport);
            if (splitGroups != null)
            {
                var listGroups = new List<ISetGroup>(splitGroups);

                // When every split group is null, only a log entry is written and no elements are
                // produced.
                if (!listGroups.Any(g => g != null))
                {
                    ServiceLog.Info(@"Structure generation: Analytics Other tables - no data files");
                    yield break;
                }

                // Null groups count as zero; this overall total is shown in every caption, so
                // groups of 40 and 25 both display 65.
                var total = listGroups.Sum(n => n == null ? 0 : n.Count);
                var startIndex = 0;

                // Split HTML output that is not a single report starts this section on a new page.
                var isHtml = documentReport is HTMLReport && ((HTMLReport)documentReport).SplitHtml;
                if (isHtml && !documentReport.IsSingleReport)
                {
                    PageRepo.Instance.CurrentPageIndex += 1;
                }

                foreach (var group in listGroups)
                {
                    if (group != null)
                    {
                        // The page name is the group name lowercased with spaces turned into
                        // underscores, e.g. "Top Users" becomes "top_users".
                        PageRepo.Instance.Add(group.Name.ToLower().Replace(" ", "_"), this._activityType.ToString());

                        ServiceLog.Info(@"Structure generation: AnaliticsActivityOther ({0})", group.Count);

                        var groupTable = this.GetOthersTable(group.Cast<AnalyticsActivityOther>(), startIndex, total);
                        PageRepo.Instance.AddRangeBookmark(NewDocumentReport.Utils.IdExtractor.Extract(groupTable));
                        foreach (var table in groupTable)
                        {
                            PageRepo.Instance.SetPageIndexToElement(table);
                            yield return table;
                        }

                        // Carries the row numbering forward: after a first group of 40 items, the
                        // next table's counter starts at 40.
                        startIndex += group.Count;

                        // Each group ends its own page, so the next group lands on a new page
                        // index.
                        PageRepo.Instance.CurrentPageIndex += 1;
                    }
                }
            }
        }

        private IEnumerable<IElement> GetOthersTable(IEnumerable<AnalyticsActivityOther> group, int startIndex = 0, int total = 0)
        {
            if (group != null)
            {
                var caption = this._activityType.ToString();

                // BlackBerryMessenger gets a localized caption instead of the raw enum name.
                if (this._activityType == ActivityType.BlackBerryMessenger)
                {
                    caption = ResourceService.GetString("AnalyticsBlackBerryMessenger");
                }

                // When total is zero or less, the caption falls back to this group's own count;
                // the caption text also yields the element Id.
                yield return new Caption(
                    caption,
                    total > 0 ? total : group.Count())
                {
                    Id = AnalyticsActivitiesGenerator.PrepareTableId(caption)
                };

                // CounterColumn numbers rows from startIndex; contact names go through
                // StringHelper before display, and the other values are shown as plain strings.
                var table = new Table<AnalyticsActivityOther>(new ITableColumn[]
                            {
                                new CounterColumn(startIndex),
                                new TableColumn<AnalyticsActivityOther, StringElement>(ResourceService.GetString("GlobalUsername"), o => new StringElement(o.Value)),
                                new TableColumn<AnalyticsActivityOther, StringElement>(ResourceService.GetString("AnalyticsActivityInContacts"), o => new StringElement(o.InContacts.ToString()), 100),
                                new TableColumn<AnalyticsActivityOther, StringElement>(ResourceService.GetString("Model_Contact"), o => new StringElement(NewDocumentReport.Utils.StringHelper.GetStringForReport(o.ContactNames)), 100),
                                new TableColumn<AnalyticsActivityOther, StringElement>(ResourceService.GetString("AnalyticsActivityTotalCount"), o => new StringElement(o.TotalCount.ToString()), 100),
                                new TableColumn<AnalyticsActivityOther, StringElement>(ResourceService.GetString("AnalyticsActivityChatCount"), o => new StringElement(o.ChatCount.ToString()), 100),
                                new TableColumn<AnalyticsActivityOther, StringElement>(ResourceService.GetString("AnalyticsActivityCallCount"), o => new StringElement(o.CallCount.ToString()), 100),
                                new TableColumn<AnalyticsActivityOther, StringElement>(ResourceService.GetString("AnalyticsActivitySMSCount"), o => new StringElement(o.SMSCount.ToString()), 100),
                            });
                yield return table.Generate(group, false);
            }
        }
    }
}
