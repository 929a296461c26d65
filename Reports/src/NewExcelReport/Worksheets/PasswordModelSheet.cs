using System;
using System.Collections.Generic;
using System.Linq;

using Common.Resources;
using Data.Models;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// One worksheet of saved passwords, one row per entry.
    /// </summary>
    [ModelTable(typeof(Password))]
    public class PasswordModelSheet : ModelSheet<Password>
    {
        public override Func<Set, IEnumerable<Password>> ExtractionFunction
        {
            get { return set => set.Get<Password>(); }
        }

        public override IEnumerable<Password> DefaultOrder(IEnumerable<Password> items)
        {
            // Sorted by account; reads Account.Value for every item, so each entry is expected to
            // carry an account.
            return items.OrderBy(i => i.Account.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalService"));
            yield return new StringColumn(ResourceService.GetString("GlobalServer"));
            yield return new StringColumn(ResourceService.GetString("PasswordAccount"));
            yield return new StringColumn(ResourceService.GetString("GlobalData"));
            yield return new StringColumn(ResourceService.GetString("GlobalLabel"));
            yield return new StringColumn(ResourceService.GetString("GlobalAccessGroup"));
            yield return new StringColumn(ResourceService.GetString("GlobalGenericAttribute"));
            // Columns are matched to cells by position, so this order must match the cells added
            // in GetRows.
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var pass in items)
            {
                var row = new ModelRow(pass);

                // Nine cells, one per column above and in the same order.
                row.AddCells(
                    new StringCellValue(pass.Service),
                    new StringCellValue(pass.Server),
                    new StringCellValue(pass.Account),
                    new StringCellValue(pass.Data),
                    new StringCellValue(pass.Label),
                    new StringCellValue(pass.AccessGroup),
                    new StringCellValue(pass.GenericAttribute),
                    new DeletedStateCellValue(pass.Deleted, Report == null || Report.ShowFullDeletedState), 
                    new EntityBookmarkInfoCellValue(pass));

                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<Password>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsPasswordPlural"); }
        }
    }
}
