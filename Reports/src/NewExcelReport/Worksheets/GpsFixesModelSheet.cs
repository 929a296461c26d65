/*
 * Builds the worksheet listing GPS coordinates from a report set. The extraction function pulls
 * Coordinate items and DefaultOrder sorts them. GetColumns declares the headers, and GetRows emits
 * one row per coordinate with its cells in that same order. The map address column appears only
 * when a report exists and is either a single report or asks for map addresses; GetRows tests the
 * same condition so headers and cells stay aligned. HasContent decides from the set alone whether
 * the sheet has data.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models.LocationModels;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(Coordinate))]
    public class GpsFixesModelSheet : ModelSheet<Coordinate>
    {
        public override System.Func<Set, IEnumerable<Coordinate>> ExtractionFunction
        {
            get { return set => set.Get<Coordinate>(); }
        }

        public override IEnumerable<Coordinate> DefaultOrder(IEnumerable<Coordinate> items)
        {
            // Sorts ascending by latitude, so a fix at latitude 10 comes before one at 45.
            return items.OrderBy(c => c.Latitude);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("ReportTemplateLatitude"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateLongitude"));
            // This condition must match the one in GetRows; if they differ, every cell after
            // longitude shifts under the wrong header.
            if (Report != null && (Report.IsSingleReport || Report.IncludeMapAddress))
                yield return new StringColumn(ResourceService.GetString("LocationMapAddress"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateElevation"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateMap"));
            yield return new StringColumn(ResourceService.GetString("GlobalComment"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            foreach (var item in items)
            {
                var row = new ModelRow(item);
                // The bookmark id is stored on the row itself, separately from the bookmark note
                // cell that ends the row.
                row.BookmarkId = EntityBookmarkService.GetBookmarkId(item);
                row.AddCells(new StringCellValue(item.Latitude.Value),
                             new StringCellValue(item.Longitude.Value));
                if (Report != null && (Report.IsSingleReport || Report.IncludeMapAddress))
                    row.AddCell(new StringCellValue(item.PositionAddress.Value ?? ""));
                row.AddCells(new StringCellValue(item.Elevation.Value),
                             new StringCellValue(item.Map.Value),
                             new StringCellValue(item.Comment.Value),
                             new DeletedStateCellValue(item.Deleted, Report == null || Report.ShowFullDeletedState),
                             new EntityBookmarkInfoCellValue(item));
                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<Coordinate>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsCoordinatePlural"); }
        }
    }
}
