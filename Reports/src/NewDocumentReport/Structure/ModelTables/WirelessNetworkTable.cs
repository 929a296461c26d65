using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models;
using Data.Models.ApplicationModels;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    /// <summary>
    /// Binds this table to WirelessNetwork records; the attribute allows one model type per class
    /// and is not inherited.
    /// </summary>
    [ModelTable(typeof(WirelessNetwork))]
    class WirelessNetworkTable : ModelTable<WirelessNetwork>
    {
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            // Columns are yielded in display order, so the counter always comes first and the
            // deleted-state column last.
            yield return new CounterColumn(StartIndex);
            yield return new TableColumn<WirelessNetwork, StringElement>("BSSID",
                                                                         d => new StringElement(d.BSSId));
            yield return new TableColumn<WirelessNetwork,StringElement>("SSID", 
                                                                        d => new StringElement(d.SSId));

            yield return new TableColumn<WirelessNetwork, StringElement>(ResourceService.GetString("WirelessNetworkSecurityMode"),
                                                                        d => new StringElement(d.SecurityMode), 160);

            yield return new TableColumn<WirelessNetwork, TwoLinesTimeStampElement>(ResourceService.GetString("WirelessNetworkLastConnection"),
                                                                               d => new TwoLinesTimeStampElement(d.LastConnection.Value), 120);

            // With no report attached, the full deleted state is shown by default.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<WirelessNetwork> Reorder(IEnumerable<WirelessNetwork> items)
        {
            // Newest connection first. The comparison runs on the wrapper value itself, not on its
            // inner timestamp.
            return items.OrderByDescending(i => i.LastConnection);
        }
    }
}
