using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Data.Models.TelephonyModels;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// One worksheet of SIM card entries, sorted by name.
    /// </summary>
    [ModelTable(typeof(SIMData))]
    public class SimDataModelSheet : ModelSheet<SIMData>
    {
        public override Func<Set, IEnumerable<SIMData>> ExtractionFunction
        {
            get
            {
                return set => set.Get<SIMData>();
            }
        }

        public override IEnumerable<SIMData> DefaultOrder(IEnumerable<SIMData> items)
        {
            // Sorting goes through Safe so entries without a name can still be ordered.
            return items.OrderBy(i => Safe(i.Name));
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalValue"));
            yield return new StringColumn(ResourceService.GetString("GlobalCategory"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var simData in items)
            {
                var row = new ModelRow(simData);

                // Five cells in the same order as GetColumns.
                row.AddCells(
                    new StringCellValue(simData.Name), 
                    new StringCellValue(simData.Value), 
                    new StringCellValue(simData.Category),
                    new DeletedStateCellValue(simData.Deleted, Report == null || Report.ShowFullDeletedState), 
                    new EntityBookmarkInfoCellValue(simData));

                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<SIMData>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsSIMDataPlural"); }
        }
    }
}
