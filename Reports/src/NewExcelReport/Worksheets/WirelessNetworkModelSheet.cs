/*
 * Builds the Excel worksheet for wireless networks. ExtractionFunction pulls WirelessNetwork items
 * from a report set, GetColumns declares the headers, and GetRows turns each item from
 * GetItemsFromSet into one row whose cells line up with those columns by position. HasContent
 * reports whether the set holds any such data, and Title gives the localized sheet name.
 */
using Common.Resources;
using Data.Models;
using Reports.NewExcelReport.Infra;
using System.Collections.Generic;
using System.Linq;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(WirelessNetwork))]
    public class WirelessNetworkModelSheet : ModelSheet<WirelessNetwork>
    {
        public override IEnumerable<WirelessNetwork> DefaultOrder(IEnumerable<WirelessNetwork> items)
        {
            // Most recent connection first, by LastConnection.Value.
            return items.OrderByDescending((i) => i.LastConnection.Value);
        }


        /// <summary>
        /// Each read of this property returns a new lambda that takes every WirelessNetwork from
        /// the given set.
        /// </summary>
        public override System.Func<ReportBase.ReportSet.Set, IEnumerable<WirelessNetwork>> ExtractionFunction
        {
            get
            {
                return (set) =>
                {
                    return set.Get<WirelessNetwork>();
                };
            }
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            // BSSID and SSID headers are fixed text, not localized resources.
            yield return new StringColumn("BSSID");
            yield return new StringColumn("SSID");
            yield return new StringColumn(ResourceService.GetString("WirelessNetworkSecurityMode"));
            // The last connection takes two columns: a date column and a string time column, both
            // filled from LastConnection.Value in GetRows.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("WirelessNetworkLastConnection"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("WirelessNetworkLastConnection"), ResourceService.GetString("GlobalTime")));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        /// <summary>
        /// Six cells per row matching the six columns; this sheet has no source or deleted column.
        /// </summary>
        public override IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            // Items come from the base helper GetItemsFromSet rather than straight from the set.
            var items = GetItemsFromSet(set);

            foreach (var wn in items)
            {
                var row = new ModelRow(wn);

                // Cells are placed by position (BSSID, SSID, security mode, date, time, note), so
                // moving one means moving its column in GetColumns too.
                row.AddCells(new StringCellValue(wn.BSSId),
                             new StringCellValue(wn.SSId),
                             new StringCellValue(wn.SecurityMode),
                             new RealDateTimeCellValue(wn.LastConnection.Value),
                             new UtcCellValue(wn.LastConnection.Value),
                             new EntityBookmarkInfoCellValue(wn)
                    );

                yield return row;
            }
        }

        /// <summary>
        /// This only asks the set whether it holds any WirelessNetwork data; it builds no rows.
        /// </summary>
        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            return set.HasData<WirelessNetwork>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsWirelessNetworkPlural"); }
        }
    }
}
