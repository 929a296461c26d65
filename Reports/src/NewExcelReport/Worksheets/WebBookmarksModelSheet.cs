/*
 * Produces the web bookmarks worksheet. Bookmarks from the report set are sorted by title, and
 * each one is written as a row of eleven cells matching the eleven headers from GetColumns in
 * order. LastVisited and TimeStamp each fill a date column and a time column, so adding or
 * removing a column means editing both GetColumns and GetRows.
 */
using Data.Models;
using Reports.NewExcelReport.Infra;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(WebBookmark))]
    public class WebBookmarksModelSheet : ModelSheet<WebBookmark>
    {
        public override IEnumerable<WebBookmark> DefaultOrder(IEnumerable<WebBookmark> items)
        {
            // Ascending order by the title as returned from Safe.
            return items.OrderBy((i) => Safe(i.Title));
        }

        public override System.Func<ReportBase.ReportSet.Set, IEnumerable<WebBookmark>> ExtractionFunction
        {
            get
            {
                return (set) =>
                {
                    return set.Get<WebBookmark>();
                };
            }
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalTitle"));
            yield return new StringColumn(ResourceService.GetString("WebBookmarkUrl"));
            // These headers reuse the visited-page resource keys, so the columns read the same as
            // in the visited-pages sheet.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("VisitedPageLastVisited"), ResourceService.GetString("GlobalDate")));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("VisitedPageLastVisited"), ResourceService.GetString("GlobalTime")));
            yield return new NumericColumn(ResourceService.GetString("VisitedPageVisitCount"));
            yield return new StringColumn(ResourceService.GetString("GlobalPath"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            // The second date/time pair comes from the bookmark's own TimeStamp. Its time half is
            // a string column.
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var bm in items)
            {
                var row = new ModelRow(bm);

                // The cell order must follow the eleven columns above. Path sits between the visit
                // count and Source.
                row.AddCells(
                    new StringCellValue(bm.Title),
                    new StringCellValue(bm.Url),
                    new RealDateTimeCellValue(bm.LastVisited.Value),
                    new UtcCellValue(bm.LastVisited.Value),
                    new NumericCellValue(bm.VisitCount.Value),
                    new StringCellValue(bm.Path),
                    new StringCellValue(bm.Source),
                    new RealDateTimeCellValue(bm.TimeStamp.Value),
                    new UtcCellValue(bm.TimeStamp.Value),
                    new DeletedStateCellValue(bm.Deleted, showFullDeletedState: Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(bm)
                    );

                yield return row;
            }
        }

        /// <summary>
        /// Returning false lets the sheet be skipped when the set holds no WebBookmark data.
        /// </summary>
        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            return set.HasData<WebBookmark>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsWebBookmarkPlural"); }
        }
    }
}
