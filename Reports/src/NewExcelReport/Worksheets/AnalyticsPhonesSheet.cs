/*
 * Builds the worksheet of per-phone-number activity counts from a report set. ExtractionFunction
 * selects the set's first active group of AnalyticsActivityPhone items. GetRows reads those items
 * through GetItemsFromSet and turns each one into a row whose cells line up by position with the
 * headers from GetColumns. HasContent checks for an active group of the same exact type. Headers
 * and the title are localized strings looked up through ResourceService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Analytics;
using Reports.NewDocumentReport.Utils;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// Worksheet of per-phone-number call, SMS and MMS statistics, sorted by total count, highest
    /// first.
    /// </summary>
    [ModelTable(typeof (AnalyticsActivityPhone))]
    internal class AnalyticsPhonesSheet : ModelSheet<AnalyticsActivityPhone>
    {
        /// <summary>
        /// The property returns a function rather than items, so the lookup runs again for each set
        /// it is applied to. The found SetGroup is itself returned as the item sequence.
        /// </summary>
        public override Func<Set, IEnumerable<AnalyticsActivityPhone>> ExtractionFunction
        {
            get
            {
                // Uses only the first active group of this type; returns null when the set has
                // none.
                return set =>
                    set.ActiveGroups
                        .OfType<SetGroup<AnalyticsActivityPhone>>()
                        .FirstOrDefault();
            }
        }

        /// <summary>
        /// OrderByDescending is a stable sort and is deferred until enumeration. For example,
        /// totals 5, 12, 5 come out as 12, 5, 5, and the two 5s keep their incoming order.
        /// </summary>
        public override IEnumerable<AnalyticsActivityPhone> DefaultOrder(IEnumerable<AnalyticsActivityPhone> items)
        {
            return items.OrderByDescending(x => x.TotalCount);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            // Twenty columns; each position pairs with the cell at the same index in GetRows, so
            // adding or moving one means changing both lists.
            yield return new StringColumn(ResourceService.GetString("GlobalPhone"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityInContacts"));
            // The contact-name cell that fills this column is built from ContactNames with
            // GetStringForReport, so several names share one cell.
            yield return new StringColumn(ResourceService.GetString("Model_Contact"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityIncomingCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityOutgoingCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityMissedCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityUnknownCount"));
            // The call count and call duration sit after the per-direction counts, and each has
            // its own cell.
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalCallsCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalCallsDuration"));
            // The SMS headers follow a fixed pattern: sent, received, draft and unknown, then
            // their total. The MMS headers below repeat it, so cells must follow the same order.
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivitySentSMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityReceivedSMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityDraftSMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityUnknownSMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalSMSCount"));
            // The MMS block mirrors the SMS block column for column.
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivitySentMMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityReceivedMMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityDraftMMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityUnknownMMSCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalMMSCount"));
            // The bookmark note uses a wide column because notes can be long free text.
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is read until the caller enumerates it. Each new
        /// enumeration calls GetItemsFromSet again.
        /// </summary>
        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            // Items arrive through GetItemsFromSet, which draws on ExtractionFunction.
            var activities = GetItemsFromSet(set);

            // If GetItemsFromSet yields no items, the loop runs zero times and the sheet gets no
            // data rows.
            foreach (var activity in activities)
            {
                // The row is created without a source entity; only its cells carry the activity's
                // data, apart from the bookmark cell, which receives the activity itself.
                var row = new ModelRow();
                // The counts are written as string cells, not numeric ones, so the spreadsheet
                // treats them as text.
                row.AddCells(new StringCellValue(activity.Phone),
                    new StringCellValue(activity.InContacts),
                    new StringCellValue(activity.ContactNames.GetStringForReport()),
                    new StringCellValue(activity.TotalCount),
                    new StringCellValue(activity.IncomingCount),
                    new StringCellValue(activity.OutgoingCount),
                    new StringCellValue(activity.MissedCount),
                    new StringCellValue(activity.UnknownCount),
                    new StringCellValue(activity.TotalCallsCount),
                    new StringCellValue(activity.TotalCallsDuration),
                    new StringCellValue(activity.SentSMSCount),
                    new StringCellValue(activity.ReceivedSMSCount),
                    new StringCellValue(activity.DraftSMSCount),
                    new StringCellValue(activity.UnknownSMSCount),
                    new StringCellValue(activity.TotalSMSCount),
                    new StringCellValue(activity.SentMMSCount),
                    new StringCellValue(activity.ReceivedMMSCount),
                    new StringCellValue(activity.DraftMMSCount),
                    new StringCellValue(activity.UnknownMMSCount),
                    new StringCellValue(activity.TotalMMSCount),
                    new EntityBookmarkInfoCellValue(activity)
                    );
                // One row is yielded per activity, in the order GetItemsFromSet returns them.
                yield return row;
            }
        }

        /// <summary>
        /// Only the group's presence is tested, so an active group with no items still counts as
        /// content.
        /// </summary>
        public override bool HasContent(Set set)
        {
            // Content is detected by exact group type, matching what ExtractionFunction looks for.
            return set.ActiveGroups.Any(g => g.Type == typeof (AnalyticsActivityPhone));
        }

        public override string Title
        {
            // The title is looked up on every get, so it follows the current resource lookup.
            get { return ResourceService.GetString("AnalyticsPhones"); }
        }
    }
}
