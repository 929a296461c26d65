/*
 * Builds the application usage worksheet. It takes the set's ApplicationUsage items, orders them
 * by name and writes one ten-cell row per item under ten localized headers of string, numeric,
 * date and long-text types. Durations are rendered as text with a time pattern built from the
 * current culture's separator. The deleted-state cell depends on the owning report's setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Models.ApplicationModels;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(ApplicationUsage))]
    public class ApplicationUsageModelSheet : ModelSheet<ApplicationUsage>
    {
        /// <summary>
        /// Each header's position and column type must match the cell at the same position added in
        /// GetRows, for example numeric headers over the two NumericCellValue counts.
        /// </summary>
        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new NumericColumn(ResourceService.GetString("ApplicationUsageLaunchCount"));
            yield return new NumericColumn(ResourceService.GetString("ApplicationUsageActivationCount"));
            yield return new StringColumn(ResourceService.GetString("ApplicationUsageActiveTime"));
            yield return new StringColumn(ResourceService.GetString("ApplicationUsageBackgroundTime"));
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new DateTimeColumn(ResourceService.GetString("ApplicationUsageLastLaunch"));
            yield return new StringColumn(ResourceService.GetString("ApplicationUsageLastUsageDuration"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }
        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            var separator = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
            // Both placeholders receive the same separator, and the backslash makes it a literal
            // in the custom format. With ':' as the separator the pattern becomes hh\:mm\:ss, so
            // one hour, two minutes and three seconds prints as 01:02:03.
            var timeFormat = string.Format(@"hh\{0}mm\{1}ss", separator, separator);
            foreach (var au in items)
            {
                var row = new ModelRow(au);
                // Missing durations become empty strings instead of formatted values. The
                // deleted-state cell is asked for the full state when no report is attached or
                // when the report's ShowFullDeletedState is set.
                row.AddCells(new StringCellValue(au.Name),
                    new NumericCellValue(au.LaunchCount.Value),
                    new NumericCellValue(au.ActivationCount.Value),
                    new StringCellValue(!au.ActiveTime.Value.HasValue ? "" : (au.ActiveTime.Value.Value.ToString(timeFormat))),
                    new StringCellValue(!au.BackgroundTime.Value.HasValue ? "" : (au.BackgroundTime.Value.Value.ToString(timeFormat))),
                    new RealDateTimeCellValue(au.Date.Value),
                    new RealDateTimeCellValue(au.LastLaunch.Value),
                    new StringCellValue(!au.LastUsageDuration.Value.HasValue ? "" : (au.LastUsageDuration.Value.Value.ToString(timeFormat))),
                    new DeletedStateCellValue(au.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(au)
                    );

                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<ApplicationUsage>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsApplicationUsagePlural"); }
        }

        public override Func<Set, IEnumerable<ApplicationUsage>> ExtractionFunction
        {
            get
            {
                return set => set.Get<ApplicationUsage>();
            }
        }

        public override IEnumerable<ApplicationUsage> DefaultOrder(IEnumerable<ApplicationUsage> items)
        {
            // Items are ordered ascending by the name's underlying value, using the default
            // comparer for its type.
            return items.OrderBy(i => i.Name.Value);
        }
    }
}
