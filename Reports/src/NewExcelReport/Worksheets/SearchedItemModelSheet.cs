using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Data.Models;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;
using ViewModels;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// One worksheet of search terms, sorted by the searched value.
    /// </summary>
    [ModelTable(typeof(SearchedItem))]
    class SearchedItemModelSheet : ModelSheet<SearchedItem>
    {
        public override IEnumerable<IModelColumn> GetColumns()
        {
            // Date and time come from the same timestamp: one cell as a real date, one as UTC
            // text.
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalValue"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var si in items)
            {
                var row = new ModelRow(si);

                // Six cells in the same order as GetColumns.
                row.AddCells(
                    new RealDateTimeCellValue(si.TimeStamp.Value),
                    new UtcCellValue(si.TimeStamp.Value),
                    new StringCellValue(si.Source),
                    new StringCellValue(si.Value),
                    new DeletedStateCellValue(si.Deleted, Report == null || Report.ShowFullDeletedState), 
                    new EntityBookmarkInfoCellValue(si));

                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<SearchedItem>();
        }

        public override string Title
        {
            get { return ViewModelService.GetPluralName(typeof(SearchedItem)); }
        }

        public override Func<Set, IEnumerable<SearchedItem>> ExtractionFunction
        {
            get { return set => set.Get<SearchedItem>(); }
        }
        public override IEnumerable<SearchedItem> DefaultOrder(IEnumerable<SearchedItem> items)
        {
            // Orders by the field itself, not its Value, so the sort depends on how that field
            // type compares.
            return items.OrderBy(i => i.Value);
        }
    }
}
