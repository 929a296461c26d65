/*
 * Builds the worksheet for log entries, listing every LogEntry from the report set newest first.
 * Each entry gets one column per field, and its timestamp is split into a date column and a time
 * column. GetColumns and GetRows must stay in step, because each row's nine cells are matched to
 * the nine columns by position. HasContent checks the set for log entries directly, without
 * building any rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models;
using Reports.NewExcelReport.Infra;
using Reports.Utils;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(LogEntry))]
    public class LogEntryModelSheet : ModelSheet<LogEntry>
    {        
        #region Implementation of ISheet

        public override Func<Set, IEnumerable<LogEntry>> ExtractionFunction
        {
            get { return set => set.Get<LogEntry>(); }
        }

        public override IEnumerable<LogEntry> DefaultOrder(IEnumerable<LogEntry> items)
        {
            // Sorts on TimeStamp.Value of each entry, latest first.
            return items.OrderByDescending(c => c.TimeStamp.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalIdentifier"));
            yield return new StringColumn(ResourceService.GetString("DataModelsLogEntryApplication"));
            yield return new StringColumn(ResourceService.GetString("DataModelsLogEntrySeverity"));
            yield return new BigStringColumn(ResourceService.GetString("DataModelsLogEntryBody"));
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var logs = GetItemsFromSet(set);
            foreach (var log in logs)
            {
                var row = new ModelRow(log);
                // Severity is converted to text through ToLocalizedString before it goes into a
                // string cell. The single timestamp fills both the date cell and the time cell, in
                // the same positions as the date and time headers.
                row.AddCells(
                    new StringCellValue(log.Identifier),
                    new StringCellValue(log.Application),
                    new StringCellValue(log.Severity.Value.ToLocalizedString()),
                    new StringCellValue(log.Body),
                    new RealDateTimeCellValue(log.TimeStamp.Value),
                    new UtcCellValue(log.TimeStamp.Value),
                    new StringCellValue(log.Source),
                    new DeletedStateCellValue(log.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(log)
                    );
                yield return row;
            }                        
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<LogEntry>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsLogEntryPlural"); }
        }

        #endregion Implementation of ISheet
    }
}
