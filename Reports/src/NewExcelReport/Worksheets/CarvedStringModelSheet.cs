/*
 * Lists carved strings one row per item, sorted ascending on a key produced by Safe from each
 * value. GetRows adds four cells one at a time, in the same order as the four headers from
 * GetColumns, so both must change together.
 */
using ReportBase.ReportSet;
using System.Collections.Generic;
using System.Linq;
using Data.Models;
using System;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// New-style excel export for Carved String models. Exports the primary data value, its source,
    /// the "deleted" state and the bookmark note.
    /// </summary>
    [ModelTable(typeof(CarvedString))]
    public class CarvedStringModelSheet : ModelSheet<CarvedString>
    {
        public override Func<Set, IEnumerable<CarvedString>> ExtractionFunction
        {
            get { return set => set.Get<CarvedString>(); }
        }

        public override IEnumerable<CarvedString> DefaultOrder(IEnumerable<CarvedString> items)
        {
            // The sort key is Safe(i.Value) rather than the raw Value, in ascending order.
            return items.OrderBy(i => Safe(i.Value));
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalString"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(Common.Resources.ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(Common.Resources.ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            foreach (var carvedString in items)
            {
                var row = new ModelRow(carvedString);
                row.AddCell(new StringCellValue(carvedString.Value));
                row.AddCell(new StringCellValue(carvedString.Source));
                // The deleted state is shown in full when no Report is attached or
                // Report.ShowFullDeletedState is true.
                row.AddCell(new DeletedStateCellValue(carvedString.Deleted, Report == null || Report.ShowFullDeletedState));
                row.AddCell(new EntityBookmarkInfoCellValue(carvedString));
                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            // Checks the set directly for CarvedString data, so an empty set produces no sheet.
            return set.HasData<CarvedString>();
        }

        public override string Title
        {
            get { return Common.Resources.ResourceService.GetString("DataModelsCarvedStringPlural"); }
        }
    }
}
