/*
 * Builds the report table for ApplicationUsage records; the attribute ties this class to that
 * model type. GetColumns lazily yields the column definitions in display order, and Reorder sorts
 * rows by name. Each column pairs a localized header with a lambda that turns one record into a
 * cell element, plus an optional width. The three duration columns share one format string built
 * before the first yield.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models;
using Data.Models.ApplicationModels;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(ApplicationUsage))]
    class ApplicationUsageTable : ModelTable<ApplicationUsage>
    {
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            // The separator is read from the current culture on each call, so durations follow the
            // user's regional time style.
            var separator = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
            // The separator goes in twice, and the backslash before each placeholder makes it a
            // literal. With ":" this gives "hh\:mm\:ss".
            var format = string.Format("hh\\{0}mm\\{1}ss", separator, separator);

            // The row-number column comes first and counts from the inherited StartIndex.
            yield return new CounterColumn(StartIndex);
            yield return new TableColumn<ApplicationUsage, StringElement>(Common.Resources.ResourceService.GetString("GlobalName"),
                                                                          d => new StringElement(d.Name));

            // The number is the column width. The name column gives none, so it uses the default
            // width.
            yield return new TableColumn<ApplicationUsage, StringElement>(Common.Resources.ResourceService.GetString("ApplicationUsageLaunchCount"),
                                                                          d => new StringElement(d.LaunchCount), 90);

            yield return new TableColumn<ApplicationUsage, StringElement>(Common.Resources.ResourceService.GetString("ApplicationUsageActivationCount"),
                                                                          d => new StringElement(d.ActivationCount), 90);
            // A null duration becomes an empty cell, so the inner Value is only read when a value
            // exists.
            yield return new TableColumn<ApplicationUsage, StringElement>(Common.Resources.ResourceService.GetString("ApplicationUsageActiveTime"),
                                                                          d => new StringElement(d.ActiveTime.Value == null ? "" : d.ActiveTime.Value.Value.ToString(format)), 100);
            yield return new TableColumn<ApplicationUsage, StringElement>(Common.Resources.ResourceService.GetString("ApplicationUsageBackgroundTime"),
                                                                          d => new StringElement(d.BackgroundTime.Value == null ? "" : d.BackgroundTime.Value.Value.ToString(format)), 100);
            yield return new TableColumn<ApplicationUsage, TwoLinesTimeStampElement>(Common.Resources.ResourceService.GetString("GlobalDate"),
                                                                                     d => new TwoLinesTimeStampElement(d.Date.Value), 120);
            yield return new TableColumn<ApplicationUsage, TwoLinesTimeStampElement>(Common.Resources.ResourceService.GetString("ApplicationUsageLastLaunch"),
                                                                                     d => new TwoLinesTimeStampElement(d.LastLaunch.Value), 120);
            yield return new TableColumn<ApplicationUsage, StringElement>(Common.Resources.ResourceService.GetString("ApplicationUsageLastUsageDuration"),
                                                                          d => new StringElement(d.LastUsageDuration.Value == null ? "" : d.LastUsageDuration.Value.Value.ToString(format)), 100);



            // The argument is true when no Report is attached, so the full deleted state is shown
            // by default.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<ApplicationUsage> Reorder(IEnumerable<ApplicationUsage> items)
        {
            // OrderBy is stable, so records with the same name keep their input order.
            return items.OrderBy(i => i.Name.Value);
        }
    }
}
