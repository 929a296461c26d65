/*
 * Defines the worksheet that lists activity analytics entries: each activity becomes one row with
 * its name, whether it is linked to a contact, its phone, email and other entries, per-kind counts
 * and a bookmark note. The rows come from the first active set group of AnalyticsActivity and are
 * ordered by total count, highest first. GetColumns and GetRows must keep the same ten-column
 * order.
 */
namespace Reports.NewExcelReport.Worksheets
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Common.Resources;

    using Data.Analytics;
    using Data.Models;

    using Reports.NewExcelReport.Infra;

    [ModelTable(typeof(AnalyticsActivity))]
    internal class AnalyticsActivitiesSheet : ModelSheet<AnalyticsActivity>
    {
        /// <summary>
        /// Picks the first active group holding AnalyticsActivity items; when the set has no such
        /// group the function returns null.
        /// </summary>
        public override System.Func<ReportBase.ReportSet.Set, IEnumerable<AnalyticsActivity>> ExtractionFunction
        {
            get
            {
                return set => set
                    .ActiveGroups
                    .OfType<ReportBase.ReportSet.SetGroup<AnalyticsActivity>>()
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Busiest activities come first; for example totals 2, 9 and 5 are listed as 9, 5, 2.
        /// </summary>
        public override IEnumerable<AnalyticsActivity> DefaultOrder(IEnumerable<AnalyticsActivity> items)
        {
            return items.OrderByDescending(x => x.TotalCount);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityIsContact"));
            
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            
            yield return new StringColumn(ResourceService.GetString("ContactPhones"));
            yield return new StringColumn(ResourceService.GetString("ContactEmails"));
            yield return new StringColumn(ResourceService.GetString("ContactOtherEntries"));

            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityPhoneCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityEmailCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityOtherCount"));

            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            // Items come through the base class using the extraction function and ordering above.
            var activities = GetItemsFromSet(set);
            foreach (var activity in activities)
            {
                var row = new ModelRow();
                row.AddCells(
                    new StringCellValue(activity.Contact != null),
                    new StringCellValue(activity.Name),
                    new StringCellValue(EnumerableToString(activity.PhoneEntries)),
                    new StringCellValue(EnumerableToString(activity.EmailEntries)),
                    new StringCellValue(EnumerableToString(activity.OtherEntries)),
                    new StringCellValue(activity.TotalCount),
                    new StringCellValue(activity.PhoneCount),
                    new StringCellValue(activity.EmailCount),
                    new StringCellValue(activity.OthersCount),
                    new EntityBookmarkInfoCellValue(activity));

                yield return row;
            }
        }

        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            // The sheet is reported as having content only when an active group's type is
            // AnalyticsActivity, matching what the extraction function looks for.
            return set.ActiveGroups.Any(g => g.Type == typeof(AnalyticsActivity));
        }

        public override string Title
        {
            get { return ResourceService.GetString("ActivityAnalytics"); }
        }

        /// <summary>
        /// Every item is written with a trailing line break, so entries "a" and "b" give "a",
        /// newline, "b", newline; an empty sequence gives an empty string.
        /// </summary>
        private static string EnumerableToString(IEnumerable enumerable)
        {
            var result = new StringBuilder();
            foreach (var item in enumerable)
            {
                result.AppendLine(item.ToString());
            }

            return result.ToString();
        }
    }
}
