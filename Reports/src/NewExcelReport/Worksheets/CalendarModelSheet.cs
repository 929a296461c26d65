/*
 * Turns the calendar entries of a report set into worksheet rows for the Excel export.
 * ExtractionFunction pulls CalendarEntry items from the Set, and DefaultOrder sorts them with the
 * latest start date first. GetRows walks the items returned by GetItemsFromSet and builds one
 * ModelRow per entry, whose cells line up by position with the headers yielded by GetColumns.
 * HasContent lets a caller skip the sheet when the set holds no calendar entries, and Title gives
 * the localized sheet name.
 */
using Data.Models;
using Reports.NewExcelReport.Infra;
using Reports.Utils;
using ReportBase.ReportSet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// New-style Excel export for Calendar Entry model.
    /// </summary>
    [ModelTable(typeof(CalendarEntry))]
    public class CalendarModelSheet : ModelSheet<CalendarEntry>
    {
        public override Func<Set, IEnumerable<CalendarEntry>> ExtractionFunction
        {
            get { return set => set.Get<CalendarEntry>(); }
        }

        public override IEnumerable<CalendarEntry> DefaultOrder(IEnumerable<CalendarEntry> items)
        {
            // Sorts by the start date value, descending: of two entries, the one that starts later
            // is placed above the other.
            return items.OrderByDescending(ce => ce.StartDate.Value);
        }

        /// <summary>
        /// Header order must match the cell order in GetRows exactly, with 19 columns here and 19
        /// cells there. Each date appears twice: first as a text column filled by UtcCellValue,
        /// then as a DateTimeColumn filled by RealDateTimeCellValue. The columns are yielded
        /// lazily, so the resource strings are looked up again on every enumeration.
        /// </summary>
        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalCategory"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("ReportTemplateSubject"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("ReportTemplateLocation"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalDetails"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalStartDate"));
            // The header is built with String.Format as "<start date label>: <date label>",
            // combining two localized strings.
            yield return new DateTimeColumn(String.Format("{0}: {1}", Common.Resources.ResourceService.GetString("GlobalStartDate"), Common.Resources.ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalEndDate"));
            yield return new DateTimeColumn(String.Format("{0}: {1}", Common.Resources.ResourceService.GetString("GlobalEndDate"), Common.Resources.ResourceService.GetString("GlobalDate")));
            yield return new BigStringColumn(Common.Resources.ResourceService.GetString("GlobalAttendees"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalReminder"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("ReportTemplatePriority"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("ReportTemplateStatus"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalClass"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalRepeatRule"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalRepeatUntil"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalRepeatDay"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalRepeatInterval"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(Common.Resources.ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            // Rows are yielded one at a time as the caller enumerates, so nothing is built for
            // entries that are never read.
            foreach (var item in items)
            {
                var row = new ModelRow(item);
                // Cells are passed in header order. For Attendees, an empty list gives a blank
                // cell. Otherwise null attendees are skipped, and each remaining one becomes
                // "Identifier Name", with null parts replaced by "", joined by ", ". For example,
                // (id1, Name1), null, (id2, null) gives "id1 Name1, id2 ". The deleted state is
                // shown in full when no Report is attached or Report.ShowFullDeletedState is true.
                row.AddCells(
                    new StringCellValue(item.Category),
                    new StringCellValue(item.Subject),
                    new StringCellValue(item.Location),
                    new StringCellValue(item.Details),
                    new UtcCellValue(item.StartDate.Value),
                    new RealDateTimeCellValue(item.StartDate.Value),
                    new UtcCellValue(item.EndDate.Value),
                    new RealDateTimeCellValue(item.EndDate.Value),
                    new StringCellValue(item.Attendees.Count > 0 ? String.Join(", ", item.Attendees.Where(p=> p != null).Select(i => String.Format("{0} {1}", i.Identifier.Value ?? "", i.Name.Value ?? ""))) : String.Empty),
                    new UtcCellValue(item.Reminder.Value),
                    new StringCellValue(item.Priority.Value.ToLocalizedString()),
                    new StringCellValue(item.Status.Value.ToLocalizedString()),
                    new StringCellValue(item.Class.Value.ToLocalizedString()),
                    new StringCellValue(item.RepeatRule.Value.ToLocalizedString()),
                    new UtcCellValue(item.RepeatUntil.Value),
                    new StringCellValue(item.RepeatDay.Value.ToLocalizedString()),
                    new StringCellValue(item.RepeatInterval),
                    new DeletedStateCellValue(item.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(item)
                    );
                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            // Asks the set directly whether it holds calendar entries, without extracting or
            // ordering them.
            return set.HasData<CalendarEntry>();
        }

        public override string Title
        {
            get { return Common.Resources.ResourceService.GetString("DataModelsCalendarEntryPlural"); }
        }
    }
}
