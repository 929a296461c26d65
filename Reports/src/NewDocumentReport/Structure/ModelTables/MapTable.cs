/*
 * Lays out map items as report rows sorted by source: counter, source, zoom level, joined tile
 * names, an embedded location image linked to its saved file, and deleted state. The image cell
 * relies on the saved-links helper having a path for the map's Id; without one, the cell stays
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Data.Models;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.Utils;
using Logic;
using ReportBase.ReportSet.SaveLinksHelper;
using Data.Fields;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(Map))]
    class MapTable : ModelTable<Map>
    {
        #region ModelTable Members
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            string sourceStr = Common.Resources.ResourceService.GetString("GlobalSource");
            yield return new TableColumn<Map, StringElement>(sourceStr, d => new StringElement(d.Source.ToString()));
            string zoomLevelStr = Common.Resources.ResourceService.GetString("GlobalZoomLevel");
            yield return new TableColumn<Map, StringElement>(zoomLevelStr, d => new StringElement(d.ZoomLevel.ToString()), 100);
            string tilesStr = Common.Resources.ResourceService.GetString("GlobalTiles");
            // GetTilesString flattens the tiles into one comma-separated line, so values a and b
            // become "a, b".
            yield return new TableColumn<Map, StringElement>(tilesStr, d => new StringElement(GetTilesString(d.Tiles)), 150);
            yield return new TableColumn<Map, IElement>(Common.Resources.ResourceService.GetString("LocationMap"), GetFileLinkElement, 200);
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<Map> Reorder(IEnumerable<Map> items)
        {
            return items.OrderBy(i => i.Source.Value);
        }
        #endregion

        static string GetTilesString(MultiField<string> tiles)
        {
            IEnumerable<string> values = tiles.GetValues<string>(true);
            return String.Join(", ", values);
        }

        static IElement GetFileLinkElement(Map map)
        {
            // Without map data there is nothing to show, so an empty element is returned before
            // any path lookup.
            if (!map.MapData.HasContent)
                return StringElement.Empty;
            if (map.MapData.Value == null)
                return StringElement.Empty;
            // The looked-up pair is read as file name (first item) and path (second item). A null
            // pair turns both into empty strings, which leads to the empty element below.
            var ext = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(map.Id);
            var path = (ext == null ? "" : ext.Item2);
            var filename = (ext == null ? "" : ext.Item1);
            if (string.IsNullOrEmpty(path))
                return StringElement.Empty;
            else
                return new ExternalReference(new ImageSrc(path, filename, 100, 0), path, true);
        }
    }
}
