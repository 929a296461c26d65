/*
 * Builds the worksheet for map records, sorted by source. Its columns are source, zoom level,
 * tiles, a link to the saved map file, deleted state and bookmark note. For each map with stored
 * map data, GetRows looks up a saved path by the map's Id through SaveLinksHelper and puts a
 * hyperlink in the file column. Maps without data, or without a saved path, get an empty file
 * cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Resources;
using Data.Models;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;
using ViewModels;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(Map))]
    public class MapModelSheet : ModelSheet<Map>
    {
        public override Func<Set, IEnumerable<Map>> ExtractionFunction {
            get { return set => set.Get<Map>(); }
        }

        public override IEnumerable<Map> DefaultOrder(IEnumerable<Map> items)
        {
            // Ascending order on Source.Value.
            return items.OrderBy(i => i.Source.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalZoomLevel"));
            yield return new StringColumn(ResourceService.GetString("GlobalTiles"));
            yield return new StringColumn(ResourceService.GetString("GlobalFile"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            IEnumerable<Map> maps = GetItemsFromSet(set);
            foreach (var map in maps)
            {
                var row = new ModelRow(map);

                ICellValue linkValue;
                // A link is tried only when map data has content and a non-null value. The path is
                // the second item of the tuple returned by SaveLinksHelper, and a null tuple means
                // no path.
                if (map.MapData.HasContent && map.MapData.Value != null)
                {
                    var p = SaveLinksHelper.Helper.GetPath(map.Id);

                    var path = p != null ? p.Item2 : "";
                    var mapFileName = p != null ? Path.GetFileName(p.Item2) : "";
                    
                    // An empty path gives an empty cell. Otherwise the link text is the file name,
                    // or "map" when Path.GetFileName yields nothing, as for a path ending in a
                    // directory separator.
                    linkValue = string.IsNullOrEmpty(path)
                                    ? (ICellValue)StringCellValue.Empty
                                    : new HyperlinkCellValue(string.IsNullOrEmpty(mapFileName) ? "map" : mapFileName, path);                    
                }
                else
                {
                    linkValue = StringCellValue.Empty;
                }

                // Tile values are joined with a comma and a space, so tiles a, b and c give "a, b,
                // c"; a map without tiles gets an empty string.
                var tiles = map.Tiles.HasContent ? String.Join(", ", map.Tiles.GetValues<string>(true)) : "";
                // Six cells, matching the six columns of GetColumns in order, with linkValue in
                // the file column.
                row.AddCells(
                    new StringCellValue(map.Source),
                    new StringCellValue(map.ZoomLevel),
                    new StringCellValue(tiles),
                    linkValue,
                    new DeletedStateCellValue(map.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(map)
                );
                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<Map>();
        }

        public override string Title
        {
            // The title comes from the plural name ViewModelService gives for the Map type, not
            // from a resource key.
            get { return ViewModelService.GetPluralName(typeof(Map)); }
        }
    }
}
