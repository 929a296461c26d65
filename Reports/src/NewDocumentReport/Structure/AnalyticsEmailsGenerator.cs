/*
 * Turns the active email-analytics set group into report elements: a headed section with one table
 * per account. ExtractData picks the first active group of emails, sorts it and regroups it so
 * each account's rows sit together. GenerateInternal walks the groups it gets from SplitSetGroups
 * and registers each with PageRepo for paging and bookmarks. GetEmailsTable then writes a section
 * caption and, for each account, a small caption and a table.
 */
#region Usings

using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Analytics;
using Logic.Services.Reports;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Utils;
using Services.Logger;

#endregion

namespace Reports.NewDocumentReport.Structure
{
    internal class AnalyticsEmailsGenerator : Generator<AnalyticsActivityEmail>
    {
        #region Overrides of Generator<AnalyticsActivityEmail>

        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            // Only the first active email group is used; any further active email groups are
            // ignored.
            var currentSetGroup = report.Set.ActiveGroups.OfType<SetGroup<AnalyticsActivityEmail>>().FirstOrDefault();
            if (currentSetGroup != null)
            {
                var emails = new List<AnalyticsActivityEmail>();
                // With default sorting, the busiest addresses come first (highest TotalCount).
                // Otherwise the order comes from the project's saved sort settings for this item
                // type.
                emails.AddRange(report.DefaultSortings 
                                ? currentSetGroup.OrderByDescending(n => n.TotalCount)
                                : SortManager.GetOrderedItems(report.Set.Project.Guid, typeof(AnalyticsActivityEmail), currentSetGroup));
                // GroupBy keeps accounts in order of first appearance and keeps the sort order
                // within each account. For example, sorted rows a1, b1, a2 become a1, a2, b1, so
                // each account's rows are contiguous.
                yield return new SetGroup<AnalyticsActivityEmail>(emails.GroupBy(e => e.Account).SelectMany(i => i)) { Name = currentSetGroup.Name, Active = currentSetGroup.Active }; 
            }
        }

        protected override bool HasData(StructureDocumentReport report)
        {
            // Only checks that an active email group exists, so a group with zero items still
            // counts as data.
            return report.Set.ActiveGroups.OfType<SetGroup<AnalyticsActivityEmail>>().Any();
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            var setGroups = SplitSetGroups(documentReport);

            if (setGroups != null)
            {
                var groups = new List<ISetGroup>(setGroups);

                // A list made up only of null entries is treated the same as no data.
                if(!groups.Any(g=>g!=null))
                {
                    ServiceLog.Info("Structure generation: Analytics Emails tables - no data");
                    yield break;
                }

                // Null entries count as zero. The total feeds the top caption, so it shows every
                // email across all groups.
                int total = groups.Sum(n => n == null ? 0 : n.Count);

                int startIndex = 0;
                bool splitHTML = documentReport is HTMLReport && ((HTMLReport)documentReport).SplitHtml;
                // In a split HTML report that is not a single report, this section starts on a
                // fresh page.
                if (splitHTML && !documentReport.IsSingleReport)
                {
                    PageRepo.Instance.CurrentPageIndex++;

                }
                // The explicit element type makes foreach cast each entry. Null entries pass the
                // cast and are skipped below.
                foreach (SetGroup<AnalyticsActivityEmail> g in groups)
                {
                    if (g != null)
                    {
                        PageRepo.Instance.Add(g.Name.ToLower().Replace(" ", "_"), typeof(AnalyticsActivityOther).Name);

                        ServiceLog.Info("Structure generation: AnaliticsActivityOther ({0})", g.Count);

                        // GetEmailsTable is a lazy iterator, so both IdExtractor.Extract and the
                        // loop below enumerate it and run it each time.
                        var elements = GetEmailsTable(g, startIndex, total);
                        PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(elements));
                        foreach (var element in elements)
                        {
                            PageRepo.Instance.SetPageIndexToElement(element);
                            yield return element;
                        }
                        
                        // Keeps row numbering running across groups. If the first group has 5
                        // items, the next group's counter is given 5 as its start.
                        startIndex += g.Count;
                        // Each group after the first is placed on the following page.
                        PageRepo.Instance.CurrentPageIndex++;
                    }
                }

            }
        }
        
        /// <summary>
        /// When total is 0 or not positive, the section caption falls back to the number of items
        /// passed in.
        /// </summary>
        private static IEnumerable<IElement> GetEmailsTable(IEnumerable<AnalyticsActivityEmail> items, int startIndex=0, int total=0)
        {
            if (items != null)
            {
                yield return new Caption(ResourceService.GetString("AnalyticsEmails"), total > 0 ? total : items.Count()) { Id = AnalyticsActivitiesGenerator.PrepareTableId(ResourceService.GetString("AnalyticsEmails")) };

                // Each account gets its own caption and table. Within one call, every account
                // table receives the same startIndex.
                foreach (var group in items.GroupBy(e=>e.Account))
                {
                    // A null or empty account is shown under the "uncategorized" resource text,
                    // and that text is also used for the caption Id.
                    yield return new Caption(string.IsNullOrEmpty(@group.Key) ? ResourceService.GetString("DataModelsUncategorized") : @group.Key, @group.Count(), null, Caption.CaptionSize.Small, 1, false) { Id = AnalyticsActivitiesGenerator.PrepareTableId(string.IsNullOrEmpty(@group.Key) ? ResourceService.GetString("DataModelsUncategorized") : @group.Key) };
                    // Generate table
                    var table = new Table<AnalyticsActivityEmail>(
                        new CounterColumn(startIndex),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("GlobalEmail"), e => new StringElement(e.Email)),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("AnalyticsActivityInContacts"), e => new StringElement(e.InContacts.ToString()), 100),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("Model_Contact"), e => new StringElement(StringHelper.GetStringForReport(e.ContactNames)), 100),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("AnalyticsActivityTotalCount"), e => new StringElement(e.TotalCount.ToString()), 70),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("AnalyticsActivityIncomingCount"), e => new StringElement(e.IncomingCount.ToString()), 80),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("AnalyticsActivitySentCount"), e => new StringElement(e.SentCount.ToString()), 70),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("AnalyticsActivityDraftCount"), e => new StringElement(e.DraftCount.ToString()), 70),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("AnalyticsActivityUnknownCount"), e => new StringElement(e.UnknownCount.ToString()), 80),
                        new TableColumn<AnalyticsActivityEmail, StringElement>(ResourceService.GetString("AnalyticsActivityCalendarCount"), e => new StringElement(e.CalendarCount.ToString()), 80));
                    // The numbers passed after each header in the columns above are column widths.
                    // The email column has none.
                    yield return table.Generate(@group);
                }
            }
}
        #endregion
    }
}
