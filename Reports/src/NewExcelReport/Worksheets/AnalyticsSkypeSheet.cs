/*
 * Builds the Skype analytics worksheet. It takes the first active Skype activity group from a
 * report set and orders its entries by total count, highest first. Each activity becomes an
 * eight-cell row under eight localized column headers. The column and row builders are public
 * statics, so another report format can reuse them for other analytics activities. Their header
 * order and cell order must stay aligned, because each cell lands under the header at the same
 * position.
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
    [ModelTable(typeof (AnalyticsActivitySkype))]
    internal class AnalyticsSkypeSheet : ModelSheet<AnalyticsActivitySkype>
    {
        public override Func<Set, IEnumerable<AnalyticsActivitySkype>> ExtractionFunction
        {
            get
            {
                // Returns the first matching group, or null when the set has no active Skype
                // group; HasContent checks for such a group by comparing each active group's type.
                return set =>
                    set.ActiveGroups
                        .OfType<SetGroup<AnalyticsActivitySkype>>()
                        .FirstOrDefault();
            }
        }

        public override IEnumerable<AnalyticsActivitySkype> DefaultOrder(IEnumerable<AnalyticsActivitySkype> items)
        {
            return items.OrderByDescending(x => x.TotalCount);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            return GetColumnsForOther();
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            // The Skype items are passed to the shared row builder, whose parameter type is
            // AnalyticsActivityOther.
            return GetRowsForOther(GetItemsFromSet(set));
        }

        public override bool HasContent(Set set)
        {
            return set.ActiveGroups.Any(g => g.Type == typeof (AnalyticsActivitySkype));
        }

        public override string Title
        {
            get { return ResourceService.GetString("AnalyticsSkype"); }
        }

        #region Shared between analytics activities report in both formats

        /// <summary>
        /// Headers are yielded lazily in the exact order GetRowsForOther adds cells, so moving one
        /// header without moving its cell shifts data into the wrong column.
        /// </summary>
        public static IEnumerable<StringColumn> GetColumnsForOther()
        {
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityInContacts"));
            yield return new StringColumn(ResourceService.GetString("Model_Contact"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalCount"));
            yield return new StringColumn(ResourceService.GetString("GlobalUsername"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityChatCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityCallCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivitySMSCount"));
            yield return new StringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        /// <summary>
        /// Yields one row per activity as the sequence is enumerated. Contact names are turned into
        /// a single string by GetStringForReport. The last cell is built from the whole activity to
        /// fill the bookmark note column.
        /// </summary>
        public static IEnumerable<ModelRow> GetRowsForOther(IEnumerable<AnalyticsActivityOther> items)
        {
            foreach (var activity in items)
            {
                var row = new ModelRow();
                row.AddCells(new StringCellValue(activity.InContacts),
                    new StringCellValue(activity.ContactNames.GetStringForReport()),
                    new StringCellValue(activity.TotalCount),
                    new StringCellValue(activity.Value),
                    new StringCellValue(activity.ChatCount),
                    new StringCellValue(activity.CallCount),
                    new StringCellValue(activity.SMSCount),
                    new EntityBookmarkInfoCellValue(activity)
                    );
                yield return row;
            }
        }

        #endregion
    }
}
