/*
 * Defines the visited-pages worksheet. It extracts VisitedPage items from a report set, orders
 * them with the newest LastVisited first, and writes one row per page. GetRows emits eight cells
 * in the same order as the eight headers from GetColumns, so any column change must be mirrored in
 * both places. HasContent lets the sheet be skipped when the set holds no visited pages.
 */
using Common.Resources;
using Data;
using Data.Models;
using Reports.NewExcelReport.Infra;
using System.Collections.Generic;
using System.Linq;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(VisitedPage))]
    public class VisitedPagesModelSheet : ModelSheet<VisitedPage>
    {
        public override IEnumerable<VisitedPage> DefaultOrder(IEnumerable<VisitedPage> items)
        {
            // Descending order puts the most recent visit on the first row.
            return items.OrderByDescending((i) => i.LastVisited.Value);
        }

        public override System.Func<ReportBase.ReportSet.Set, IEnumerable<VisitedPage>> ExtractionFunction
        {
            get
            {
                return (set) =>
                {
                    return set.Get<VisitedPage>();
                };
            }
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalTitle"));
            yield return new StringColumn(ResourceService.GetString("WebBookmarkUrl"));
            // Headers are joined with a hyphen, as in "LastVisited-Date". This column and the next
            // one both draw on the same LastVisited value.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("VisitedPageLastVisited"), ResourceService.GetString("GlobalDate")));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("VisitedPageLastVisited"), ResourceService.GetString("GlobalTime")));
            yield return new NumericColumn(ResourceService.GetString("VisitedPageVisitCount"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            var pages = GetItemsFromSet(set);

            foreach (var page in pages)
            {
                var row = new ModelRow(page);


                // The cells map one to one onto the columns above. The deleted state is shown in
                // full when there is no report or when the report asks for it.
                row.AddCells(
                    new StringCellValue(page.Title),
                    new StringCellValue(page.Url),
                    new RealDateTimeCellValue(page.LastVisited.Value),
                    new UtcCellValue(page.LastVisited.Value),
                    new NumericCellValue(page.VisitCount.Value),
                    new StringCellValue(page.Source),
                    new DeletedStateCellValue(page.Deleted, showFullDeletedState: Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(page)
                    );


                yield return row;
            }
        }

        /// <summary>
        /// Returning false lets the sheet be left out when the set has no VisitedPage data.
        /// </summary>
        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            return set.HasData<VisitedPage>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsVisitedPagePlural"); }
        }
    }
}
