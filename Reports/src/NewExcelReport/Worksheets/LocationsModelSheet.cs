/*
 * Builds the locations worksheet from Location items in the set, ordered newest timestamp first.
 * GetRows skips null entries and writes one row per location, with cells in the order GetColumns
 * declares. Optional values such as precision, category, coordinates and confidence become empty
 * strings when absent, and the position is split into separate latitude and longitude cells. The
 * map address column is added only when the report includes map addresses or is a single report;
 * GetRows repeats that check to keep headers and cells aligned.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models.LocationModels;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(Location))]
    public class LocationsModelSheet : ModelSheet<Location>
    {
        public override System.Func<Set, IEnumerable<Location>> ExtractionFunction
        {
            get { return set => set.Get<Location>(); }
        }

        public override IEnumerable<Location> DefaultOrder(IEnumerable<Location> items)
        {
            // Sorts descending on the timestamp value, so a location stamped later comes before an
            // earlier one.
            return items.OrderByDescending(c => c.TimeStamp.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("ReportTemplateName"));
            yield return new StringColumn(ResourceService.GetString("GlobalDescription"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("LocationPrecision"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateMap"));
            yield return new StringColumn(ResourceService.GetString("GlobalCategory"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateLatitude"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateLongitude"));
            // Must stay identical to the check in GetRows; otherwise the address, type,
            // confidence, deleted and note cells land under the wrong headers.
            if (Report.IncludeMapAddress || Report.IsSingleReport)
                yield return new StringColumn(ResourceService.GetString("LocationMapAddress"));
            yield return new StringColumn(ResourceService.GetString("LocationAddress"));
            yield return new StringColumn(ResourceService.GetString("GlobalType"));
            yield return new StringColumn(ResourceService.GetString("LocationConfidence"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            // Null entries are dropped before any field is read from them.
            var locations = items.Where(loc => loc != null);
            foreach (var loc in locations)
            {
                // The short form of the address is passed along with the field itself to the
                // address cell below; without an address it is an empty string.
                var address = loc.Address.HasContent ? loc.Address.Value.ShortFormat : string.Empty;
                var row = new ModelRow(loc);
                row.AddCells(new StringCellValue(loc.Name),
                             new StringCellValue(loc.Description),
                             new UtcCellValue(loc.TimeStamp.Value),
                             new StringCellValue(loc.Precision.HasContent ? loc.Precision.Value : ""),
                             new StringCellValue(loc.Map),
                             new StringCellValue(loc.Category.HasContent ? loc.Category.Value : ""),
                             new StringCellValue(loc.Position.HasContent ? loc.Position.Value.Latitude.ToString() : ""),
                             new StringCellValue(loc.Position.HasContent ? loc.Position.Value.Longitude.ToString() : ""));
                if (Report.IncludeMapAddress || Report.IsSingleReport)
                    row.AddCell(new StringCellValue(loc.PositionAddress));
                row.AddCells(new StringCellValue(loc.Address, address),
                             new StringCellValue(loc.Type),
                             new StringCellValue(loc.Confidence.HasContent ? loc.Confidence.Value : ""),
                             new DeletedStateCellValue(loc.Deleted, Report == null || Report.ShowFullDeletedState),
                             new EntityBookmarkInfoCellValue(loc));

                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<Location>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsLocationPlural"); }
        }
    }
}
